/*
 * Saves and loads the screenshot session as one package file. Saving serializes the repository's
 * items to Steps.xml in the storage folder and zips that whole folder to the target path. Loading
 * reverses this: it unzips into the storage folder, deserializes Steps.xml and hands the list to
 * the repository, which rebases the image paths onto that folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using Docu_Generator.Common.Model;

namespace Docu_Generator.Common
{
    public static class DscnPackageManager
    {
        public static void SaveDscnPackage(string pathToDscn)
        {
            var items = ScreenshotRepository.Instance.Items;
 
            var serializer = GetSerializer();

            using (XmlTextWriter writer = new XmlTextWriter(StorageManager.GetPath("Steps.xml"), Encoding.UTF8))
            {
                serializer.Serialize(writer, items);
            }

            // SaveFile deletes any existing file at pathToDscn before the zip callback runs.
            StorageManager.SaveFile(
                path => 
                {
                    ZipHelper.ZipFiles(StorageManager.Path, path, null);
                },
            pathToDscn);
        }

        public static void LoadDscnPackage(string pathToDscn)
        {
            var items = StorageManager.LoadFile(Load, pathToDscn);

            ScreenshotRepository.Instance.Load(items);
        }

        private static XmlSerializer GetSerializer()
        {
            return new XmlSerializer(typeof(List<ScreenshotItem>));
        }

        private static List<ScreenshotItem> Load(string path)
        {
            ZipHelper.UnZipFiles(path, StorageManager.Path, null, false);

            var serializer = GetSerializer();

            using (XmlTextReader reader = new XmlTextReader(StorageManager.GetPath("Steps.xml")))
            {
                // With no resolver, external entities or DTDs referenced by the file are not
                // fetched.
                reader.XmlResolver = null;
                return (List<ScreenshotItem>)serializer.Deserialize(reader);
            }
        }
    }
}
