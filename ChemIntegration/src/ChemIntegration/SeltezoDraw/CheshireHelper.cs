using MDL.Draw;
using MDL.Draw.Chemistry;
using MDL.Draw.Chemistry.IO;
using System;
using System.Globalization;

namespace ChemIntegration.SeltezoDraw
{
    /// <summary>
    /// Provides helper methods for the Cheshire - may not be available 
    /// as it's not in all deployments.
    /// </summary>
    public static class CheshireHelper
    {
        private static readonly object lockObj = new object();

        public static bool Available => MDLLibraryChecker.LibraryVersions.CheshireAvailable;

        /// <summary>
        /// Indicates whether the specified Cheshire methods are available in the current
        /// Foundation/Renditor/Cheshire environment.
        /// </summary>
        /// <param name="methodName">The name of the method to check.</param>
        /// <returns>true if available, otherwise false.</returns>
        /// <remarks>
        /// GetMolecularWeight and GetMolecularFormula succeed by using Cheshire if available,
        /// but will fail if Cheshire is not available. Other Cheshire methods will fail if they are not available.
        /// </remarks>
        public static bool MethodAvailable(string methodName)
        {
            switch (methodName)
            {
                case nameof(GetMolecularWeight):
                case nameof(GetMolecularFormula):
                    return Available;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets the molecular weight for a Molecule.
        /// </summary>
        /// <param name="mol">The molecule for which to calculate the molecular weight.</param>
        /// <param name="failValue">A value to return if retrieving the molecular weight fails (negatives can't be valid)</param>
        /// <returns>The molecular weight if available, otherwise failValue.</returns>
        public static double GetMolecularWeight(Molecule mol, double failValue = -1)
        {
            try
            {
                if (mol == null)
                {
                    return failValue;
                }

                if (mol.AtomCount == 0)
                {
                    return 0;
                }

                string result = ExecuteScript(mol, "Weight();");

                if (TryGetDoubleFromString(result, out double weight, failValue))
                {
                    return weight;
                }
            }
            catch (Exception)
            {
                // ignore
            }

            return failValue;
        }

        /// <summary>
        /// Gets the molecular weight for a molecule string (e.g. Molfile).
        /// </summary>
        /// <param name="moleculeString">A string containing the molecular structure (e.g. an Molfile).</param>
        /// <param name="failValue">A value to return if retrieving the molecular weight fails (negatives can't be valid)</param>
        /// <returns>The molecular weight if available.</returns>
        public static double GetMolecularWeight(string moleculeString, double failValue = -1)
        {
            try
            {
                MoleculeIO moleculeIO = new MoleculeIO();
                Molecule molecule = moleculeIO.ReadMoleculeFromString(moleculeString);
                return GetMolecularWeight(molecule, failValue);
            }
            catch (Exception)
            {
                // ignore
            }

            return failValue;
        }

        /// <summary>
        /// Gets the molecular formula for a Molecule.
        /// </summary>
        /// <param name="mol">The molecule for which to get the formula.</param>
        /// <param name="includeSpacesBetweenElements"></param>
        /// <returns>A string represntation of the formula (e.g. C3H CO2) or an empty string if the object is null
        /// empty or an exception occurs.</returns>
        public static string GetMolecularFormula(Molecule mol, bool includeSpacesBetweenElements = false)
        {
            try
            {
                if (mol == null || mol.AtomCount == 0)
                {
                    return string.Empty;
                }

                string result = ExecuteScript(mol, "Formula();");

                if (!includeSpacesBetweenElements)
                {
                    result = result.Replace(" ", "");
                }

                return result;
            }
            catch (Exception)
            {
                // ignore
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the molecular formula for a molecule string (e.g. Molfile).
        /// </summary>
        /// <param name="moleculeString">A string containing the molecular structure (e.g. an Molfile).</param>
        /// <param name="includeSpacesBetweenElements"></param>
        /// <returns>A string represntation of the formula (e.g. C3H CO2) or an empty string if the input
        /// is invalid or an exception occurs.</returns>
        public static string GetMolecularFormula(string moleculeString, bool includeSpacesBetweenElements = false)
        {
            try
            {
                MoleculeIO moleculeIO = new MoleculeIO();
                Molecule molecule = moleculeIO.ReadMoleculeFromString(moleculeString);
                return GetMolecularFormula(molecule, includeSpacesBetweenElements);
            }
            catch (Exception)
            {
                // ignore
            }

            return string.Empty;
        }

        /// <summary>
        /// Sets the molecule as target and then runs the specified script in the
        /// current Cheshire environment.
        /// </summary>
        /// <param name="mol">The Molecule used as target for the calculation.</param>
        /// <param name="script">The expression to evaluate.</param>
        /// <returns>The result of the expression.</returns>
        // A lock is neccesary here as multiple calculations seem to occur at the same time.
        private static string ExecuteScript(Molecule mol, string script)
        {
            string result;

            lock (lockObj)
            {
                CheshireAccess.SetTarget(mol);
                CheshireAccess.RunScript(script);
                result = CheshireAccess.ScriptResult ?? string.Empty;
            }

            return result;
        }

        private static bool TryGetDoubleFromString(string input, out double result, double failValue)
        {
            if (double.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            {
                return true;
            }

            if (double.TryParse(input, NumberStyles.Any, CultureInfo.CurrentCulture, out result))
            {
                return true;
            }

            result = failValue;
            return false;
        }
    }
}
