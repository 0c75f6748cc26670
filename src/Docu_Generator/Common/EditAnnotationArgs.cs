/*
 * Event data with a single IsCancel flag that handlers can set.
 */
using System;

namespace Docu_Generator.Common
{
    public class EditAnnotationArgs : EventArgs
    {
        public bool IsCancel { get; set; }
    }
}
