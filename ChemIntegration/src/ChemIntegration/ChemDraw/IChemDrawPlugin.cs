using System;
using System.Collections.Generic;
using ChemIntegration.Common.Model;

namespace ChemIntegration.ChemDraw
{
    /// <summary>
    /// The work done with one version of the ChemDraw control
    /// </summary>
    public interface IChemDrawPlugin : IDisposable
    {
        int Version { get; }
        string GetCtlVersion();
        void SetDerivedProperties(Compound compound);
        void CreateOutputFiles(string filePath, bool createElnReaction);
        ELNReaction GetElnReaction(string filePath);
        List<ELNReaction> GetElnReactions(string filePath);
        void ConvertToCdx(string sourcePath, string targetPath);
    }
}
