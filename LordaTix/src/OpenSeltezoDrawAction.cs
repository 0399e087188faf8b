using System;
using System.Collections.Generic;
using Brilalia.ElectronicLabBook.Common.Utils;
using ChemIntegration.Common.Model;

namespace LordaTix
{
    /// <summary>
    /// A chemical sketch edited in the installed OBTAVIK (BIOVIA) Draw, the program registered for ISIS sketches (.skc)
    /// </summary>
    public class OpenSeltezoDrawAction : OpenEditorAction
    {
        private const string SketchFileExtension = ".skc";

        public OpenSeltezoDrawAction(Action<ActionBase> callback, IDictionary<string, object> parameters)
            : base(callback, parameters)
        {
        }

        protected override EditorType EditorType
        {
            get { return EditorType.Symyx; }
        }

        protected override string DefaultFileExtension
        {
            get { return SketchFileExtension; }
        }

        protected override string GetEditorPath()
        {
            return FileAssociationHelper.GetAssociatedProgramPath(SketchFileExtension);
        }
    }
}
