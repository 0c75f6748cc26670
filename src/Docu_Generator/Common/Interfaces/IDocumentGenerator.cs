/*
 * Contract for building a report document from screenshot steps, a template path and a result
 * path, with flags choosing which details appear.
 */
using Docu_Generator.Common.Model;
using System.Collections.Generic;

namespace Docu_Generator.Common.Interfaces
{
    public interface IDocumentGenerator
    {
        bool GenerateReport(List<ScreenshotItem> steps, string templatePath, string resultDocPath, bool isShowMouse, bool isShowUserAction, bool isShowStartInfo, bool isShowEditBoxValues);
    }
}
