using MDL.Draw.Chemistry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace ChemIntegration.SeltezoDraw
{
    /// <summary>
    /// Provides helper methods for the PPChemAPIIO - may not be available 
    /// as it's not in all deployments.
    /// </summary>
    /// <remarks>
    /// PPChemAPIIO calls may fail when Cheshire or parts of Cheshire is not deployed.
    /// </remarks>
    public static class PPChemAPIIOHelper
    {
        private static Dictionary<string, bool> _availabilityCache = new Dictionary<string, bool>();

        public static bool Available
        {
            get
            {
                if (!_availabilityCache.ContainsKey("PPChemAPIIO"))
                {
                    _availabilityCache["PPChemAPIIO"] = TryGetPPChemAPIIOType(out Type _);
                }

                return _availabilityCache["PPChemAPIIO"];
            }
        }

        /// <summary>
        /// Indicates whether the specified MoleculeIO methods are available in the current
        /// Foundation/Renditor/Cheshire environment.
        /// </summary>
        /// <param name="methodName">The name of the method to check.</param>
        /// <returns>true if available, otherwise false.</returns>
        public static bool MethodAvailable(string methodName)
        {
            if (!_availabilityCache.ContainsKey(methodName))
            {
                switch (methodName)
                {
                    case nameof(GetMolecularWeight):
                    case nameof(GetMolecularMass):
                    case nameof(GetMolecularFormula):
                        MethodInfo _;
                        Type[] methodArgs = { typeof(string), typeof(string).MakeByRefType() };
                        _availabilityCache[methodName] = TryGetPPChemAPIIOMethod(methodName, methodArgs, out _);
                        break;
                    default:
                        return false;
                }
            }

            return _availabilityCache[methodName];
        }

        /// <summary>
        /// Gets the molecular weight for a Molecule.
        /// </summary>
        /// <param name="mol">The molecule for which to calculate the molecular weight.</param>
        /// <param name="failValue">A value to return if retrieving the molecular weight fails (negatives can't be valid)</param>
        /// <returns>The molecular weight if available, otherwise failValue.</returns>
        public static double GetMolecularWeight(Molecule mol, double failValue = -1)
        {
            if (mol != null)
            {
                return GetMolecularWeight(mol.MolfileString, failValue);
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
            if (InvokePPChemAPIIOMethod(nameof(GetMolecularWeight), moleculeString, out string result) &&
                TryGetDoubleFromString(result, out double weight, failValue))
            {
                return weight;
            }

            return failValue;
        }

        /// <summary>
        /// Gets the molecular mass for a Molecule.
        /// </summary>
        /// <param name="mol">The molecule for which to calculate the molecular weight.</param>
        /// <param name="failValue">A value to return if retrieving the molecular weight fails (negatives can't be valid)</param>
        /// <returns>The molecular weight if available, otherwise failValue.</returns>
        public static double GetMolecularMass(Molecule mol, double failValue = -1)
        {
            if (mol != null)
            {
                return GetMolecularMass(mol.MolfileString, failValue);
            }

            return failValue;
        }

        /// <summary>
        /// Gets the molecular mass for a molecule string (e.g. Molfile).
        /// </summary>
        /// <param name="moleculeString">A string containing the molecular structure (e.g. an Molfile).</param>
        /// <param name="failValue">A value to return if retrieving the molecular weight fails (negatives can't be valid)</param>
        /// <returns>The molecular weight if available.</returns>
        public static double GetMolecularMass(string moleculeString, double failValue = -1)
        {
            if (InvokePPChemAPIIOMethod(nameof(GetMolecularMass), moleculeString, out string result) &&
                TryGetDoubleFromString(result, out double weight, failValue))
            {
                return weight;
            }

            return failValue;
        }

        /// <summary>
        /// Gets the molecular formula for a Molecule.
        /// </summary>
        /// <param name="mol">The molecule for which to get the formula.</param>
        /// <param name="includeSpacesBetweenElements"></param>
        /// <returns>A string represntation of the formula (e.g. C3H CO2) or an empty string if the object is null.</returns>
        public static string GetMolecularFormula(Molecule mol, bool includeSpacesBetweenElements = false)
        {
            if (mol != null)
            {
                return GetMolecularFormula(mol.MolfileString, includeSpacesBetweenElements);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the molecular formula for a molecule string (e.g. Molfile).
        /// </summary>
        /// <param name="moleculeString">A string containing the molecular structure (e.g. an Molfile).</param>
        /// <param name="includeSpacesBetweenElements"></param>
        /// <returns>A string represntation of the formula (e.g. C3H CO2) or an empty string if the input is invalid.</returns>
        public static string GetMolecularFormula(string moleculeString, bool includeSpacesBetweenElements = false)
        {
            if (InvokePPChemAPIIOMethod(nameof(GetMolecularFormula), moleculeString, out string result))
            {
                if (!includeSpacesBetweenElements)
                {
                    result = result.Replace(" ", "");
                }

                return result;
            }

            return string.Empty;
        }

        private static bool TryGetPPChemAPIIOType(out Type ppChemAPIIOType)
        {
            Assembly foundationAssembly = MDLLibraryChecker.GetFoundationAssembly();

            if (foundationAssembly != null)
            {
                try
                {
                    ppChemAPIIOType = foundationAssembly.GetType("MDL.Draw.Chemistry.IO.PPChemAPIIO");
                    if (ppChemAPIIOType != null)
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    // ignore
                }
            }

            ppChemAPIIOType = null;
            return false;
        }

        private static bool TryGetPPChemAPIIOMethod(string methodName, Type[] parameterTypes, out MethodInfo method)
        {
            if (TryGetPPChemAPIIOType(out Type ppChemAPIIOType))
            {
                var bindingFlags = BindingFlags.Static | BindingFlags.Public;
                method = ppChemAPIIOType.GetMethod(methodName, bindingFlags, null, parameterTypes, null);

                return method != null;
            }

            method = null;
            return false;
        }

        private static bool InvokePPChemAPIIOMethod(string methodName, string input, out string result)
        {
            Type[] methodArgs = { typeof(string), typeof(string).MakeByRefType() };

            if (TryGetPPChemAPIIOMethod(methodName, methodArgs, out MethodInfo method))
            {
                result = null;
                object[] invokeArgs = { input, result };

                try
                {
                    bool invokeSuccessful = (bool)method.Invoke(null, invokeArgs);

                    if (invokeSuccessful)
                    {
                        result = (string)invokeArgs[1];
                        return true;
                    }
                }
                catch (Exception)
                {
                    // ignore
                }
            }

            result = string.Empty;
            return false;
        }

        private static bool TryGetDoubleFromString(string input, out double result, double failValue)
        {
            if (double.TryParse(input, NumberStyles.Any, CultureInfo.CurrentCulture, out result))
            {
                return true;
            }

            if (double.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            {
                return true;
            }

            result = failValue;
            return false;
        }
    }
}
