// Stand-in for the MDL/BIOVIA (OBTAVIK) Draw libraries (Foundation, Cheshire), the vendor's chemistry editor
// engine, which is not available here. It holds only the members that the chemistry integration (005) calls,
// so that its code compiles and runs: a molecule is its molfile text; no script can run.
using System;

namespace MDL.Draw
{
    /// <summary>
    /// The Cheshire scripting engine: not deployed here, no script can run
    /// </summary>
    public static class CheshireAccess
    {
        /// <summary>
        /// Cheshire is not deployed with this stand-in
        /// </summary>
        public static string Version
        {
            get { throw new NotSupportedException("MDL Draw stand-in: no Cheshire here"); }
        }

        public static string ScriptResult { get; private set; }

        public static void SetTarget(Chemistry.Molecule molecule)
        {
        }

        public static void RunScript(string script)
        {
            throw new NotSupportedException("MDL Draw stand-in: Cheshire scripts cannot run here");
        }
    }
}

namespace MDL.Draw.Chemistry
{
    /// <summary>
    /// A molecule read from a molfile
    /// </summary>
    public class Molecule
    {
        public Molecule(string molfile)
        {
            MolfileString = molfile ?? string.Empty;
        }

        public string MolfileString { get; private set; }

        /// <summary>
        /// The atom count of the molfile's counts line
        /// </summary>
        public int AtomCount
        {
            get
            {
                var lines = MolfileString.Replace("\r\n", "\n").Split('\n');
                int count;
                return lines.Length > 3 && lines[3].Length >= 3 && int.TryParse(lines[3].Substring(0, 3), out count) ? count : 0;
            }
        }
    }
}

namespace MDL.Draw.Chemistry.IO
{
    public class MoleculeIO
    {
        public Molecule ReadMoleculeFromString(string molecule)
        {
            return new Molecule(molecule);
        }
    }
}
