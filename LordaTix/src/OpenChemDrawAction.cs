using System;
using System.Collections.Generic;
using System.IO;
using ChemIntegration.ChemDraw;
using ChemIntegration.Common.Model;

namespace LordaTix
{
    /// <summary>
    /// A chemical sketch edited in the installed ChemDraw; its control then writes the structure file (.mol or .rxn) and
    /// the picture (.png) beside the sketch
    /// </summary>
    public class OpenChemDrawAction : OpenEditorAction
    {
        private ChemDrawInfo chemDraw;

        public OpenChemDrawAction(Action<ActionBase> callback, IDictionary<string, object> parameters)
            : base(callback, parameters)
        {
        }

        protected override EditorType EditorType
        {
            get { return EditorType.ChemDraw; }
        }

        protected override string DefaultFileExtension
        {
            get { return ".cdx"; }
        }

        protected override string GetEditorPath()
        {
            chemDraw = ChemDrawFinder.FindChemDraw();
            return chemDraw.AppPath;
        }

        protected override void AddOutputs(string filePath)
        {
            using (var plugin = ChemDrawHelper.CreatePlugin(chemDraw.AppMajorVersion))
            {
                if (plugin == null)
                {
                    return;
                }
                plugin.CreateOutputFiles(filePath, false);
            }
            foreach (var structureFile in new[] { filePath + ".mol", filePath + ".rxn" })
            {
                if (File.Exists(structureFile))
                {
                    ContentMap[KEY_ASCIICONTENT] = File.ReadAllText(structureFile);
                }
            }
            if (File.Exists(filePath + ".png"))
            {
                ContentMap[KEY_WINDOWSCONTENT] = GetBase64(File.ReadAllBytes(filePath + ".png"));
            }
        }
    }
}
