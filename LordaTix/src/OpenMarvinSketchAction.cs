using System;
using System.Collections.Generic;
using ChemIntegration.Common.Model;
using ChemIntegration.Marvin;

namespace LordaTix
{
    /// <summary>
    /// A chemical sketch edited in the installed MarvinSketch, the program registered for Marvin documents
    /// </summary>
    public class OpenMarvinSketchAction : OpenEditorAction
    {
        public OpenMarvinSketchAction(Action<ActionBase> callback, IDictionary<string, object> parameters)
            : base(callback, parameters)
        {
        }

        protected override EditorType EditorType
        {
            get { return EditorType.Marvin; }
        }

        protected override string DefaultFileExtension
        {
            get { return MarvinHelper.MARVINFILEEXTENSION; }
        }

        protected override string GetEditorPath()
        {
            return MarvinHelper.GetMarvinExePath();
        }
    }
}
