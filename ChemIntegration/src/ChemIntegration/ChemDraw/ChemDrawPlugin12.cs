/*
 * Implements a ChemDraw 12 plugin that opens structure files or byte arrays in a ChemDraw control,
 * reads derived data and writes converted files next to the input. Each operation allocates its
 * own control through the nested factory and releases it in a finally block, so no control is
 * shared between calls. CreateOutputFiles classifies the document as reaction, molecule or empty,
 * then writes structure and image side files. For reactions it can also serialize an ELNReaction,
 * built by copying each reactant and product through the system clipboard. Dispose only sets a
 * flag and releases no control.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using ChemDrawControl12;
using ChemIntegration.Common;
using ChemIntegration.Common.Model;
using Pelrizo.ElnAPI.Helper;
using System.Linq;

namespace ChemIntegration.ChemDraw
{
	public class ChemDrawPlugin12 : IChemDrawPlugin, IDisposable
	{

		public int Version
		{
			get { return 12; }
		}

		public ChemDrawPlugin12()
		{

		}
	   
		public bool IsDisposed { get; private set; }

		public void Dispose()
		{
			IsDisposed = true;
		}


		/// <summary>
		/// Any failure while creating or querying the control yields an empty string instead of an
		/// exception. Release still runs with a possibly null control, which the factory's null
		/// check tolerates.
		/// </summary>
		public string GetCtlVersion()
		{
			ChemDrawCtl ctl = null;
			var version = string.Empty;
			try
			{
				ctl = GetChemDrawCtl();
				version = ctl.Version;
			}
			catch (Exception)
			{
				version = string.Empty;
			}
			finally
			{
				ReleaseChemDrawCtl(ctl);
			}
			return version;
		}

		/// <summary>
		/// Factory method for ChemDrawCtlClass implementation. Isolated with new PlugIn interface
		/// </summary>
		private ChemDrawCtl GetChemDrawCtl()
		{
			return ChemDrawCtlFactory.Allocate();
		}

		/// <summary>
		/// Release a given ChemDrawCtl instance
		/// </summary>
		private void ReleaseChemDrawCtl(ChemDrawCtl ctl)
		{
			ChemDrawCtlFactory.Release(ctl);
		}

		/// <summary>
		/// Fills formula and molecular weight from the compound's native bytes. It generates the
		/// molfile structure and a 300 dpi PNG only when those are missing. Intermediate files go
		/// into a TempFolder.
		/// </summary>
		public void SetDerivedProperties(Compound compound)
		{
			ChemDrawCtl ctl = GetChemDrawCtl();

			TempFolder container = new TempFolder();
			try
			{
				//create a temporary file with the compound file contents
				string tempFile = Path.Combine(container.FullName, @"compound.cdx");
				// The control opens from a path, so the native bytes must be on disk first.
				File.WriteAllBytes(tempFile, compound.NativeFile);

				//load the compound into chem draw
				ctl.Open(tempFile, true);

				//set the derived an the compoud
				compound.Formula = ctl.Objects.Formula;
				compound.MolWeight = ctl.Objects.MolecularWeight;

				//if there is no structure available, create the structure from the compound file
				if(string.IsNullOrEmpty(compound.Structure))
				{
					// The ".mol" suffix is the only format hint given to this SaveAs call.
					string tempMolFile = tempFile + ".mol";
					//save the structure as molfile
					object molPath = tempMolFile;
					ctl.SaveAs(ref molPath);
					compound.Structure = File.ReadAllText(tempMolFile);
				}

				//if there is no derived image available, create the image from the compound file
				if (compound.ImageByteArray == null || compound.ImageByteArray.Length <= 1)
				{
					string tempPngFile = tempFile + ".png";
					ctl.SaveTo(tempPngFile, CDFormat.CDFormatPNG, 300);
					// SaveTo writes nothing for a drawing without atoms, so the file can be absent
					// and the image then stays unset.
					if (File.Exists(tempPngFile))
					{
						compound.ImageByteArray = File.ReadAllBytes(tempPngFile);
					}
				}
			}
			finally
			{
				ReleaseChemDrawCtl(ctl);
			}
		}

		/// <summary>
		/// Creates the output files for a ChemDraw Input File
		/// </summary>
		/// <param name="filePath">path of the input file</param>
		/// <param name="createElnReaction">creates the elnreaction file for given file (only applyable for ChemDraw)</param>
		public void CreateOutputFiles(string filePath, bool createElnReaction)
		{
			InputFile inputFile = new InputFile(filePath);

			ChemDrawCtl ctl = GetChemDrawCtl();

			try
			{
				if (ctl.Open(inputFile.Path, true))
				{
					// False when any reaction scheme exists, true when there are atoms but no
					// scheme, null for an empty document. For example, a drawing with one scheme
					// gives false even though it has atoms.
					bool? moleculeFlag = ctl.ReactionSchemes.Count > 0 ? false : ctl.Atoms.Count > 0 ? (bool?)true : null;

					// Structure files are written before the classification branches.
					// updateInputFile is false, so the input itself is never re-saved from here.
					WriteStructureFiles(inputFile, ctl, false);

					if (moleculeFlag != null && moleculeFlag == true)                    //if the input file was a molecule
					{
						double molWeight = ctl.Objects.MolecularWeight;
						if (molWeight >= 0)
						{
							// The en-GB culture fixes a dot as the decimal separator, e.g.
							// "180.16", whatever the machine's locale.
							File.WriteAllText(inputFile.Path + ".molweight", molWeight.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-GB")));
						}
						string formula = ctl.Objects.Formula;
						if (!string.IsNullOrEmpty(formula))
						{
							File.WriteAllText(inputFile.Path + ".formula", formula);
						}
					}
					else if (moleculeFlag != null && moleculeFlag == false)          //if the input file was a reaction
					{
						if (createElnReaction)
						{
							//load the eln reaction file
							ELNReaction reaction = GetElnReaction(ctl);
							// The original input bytes are embedded in the reaction JSON and
							// tagged as ChemDraw content.
							reaction.NativeFile = inputFile.GetBytes();
							reaction.NativeFileType = EditorType.ChemDraw;
							//write it as json to the original file
							byte[] jsonData = SerializationHelper.JsonSerialize(reaction, false);
							File.WriteAllBytes(inputFile.Path + ".elnreaction", jsonData);                           //write the reaction file as json 
						}
					}
					// Image failures are only traced, so they do not undo the structure, weight,
					// formula and reaction files already written.
					try
					{
						string chemDrawImageFile300 = inputFile.Path + ".300.png";
						ctl.SaveTo(chemDrawImageFile300, CDFormat.CDFormatPNG, 300);
						string chemDrawImageFile = inputFile.Path + ".png";
						// The 300 dpi render is scaled by 0.32 for the plain ".png", giving 300 ×
						// 0.32 = 96 dpi; both images stay on disk.
						ImageHelper.RescaleImageFile(chemDrawImageFile300, chemDrawImageFile, 0.32f);
					}
					catch (Exception ex)
					{
						System.Diagnostics.Trace.WriteLine("ChemDrawPlugin12.CreateOutputFiles: " + ex.Message, "ERROR");
					}
									
				}
			}
			finally
			{
				ReleaseChemDrawCtl(ctl);
			}
		}

		/// <summary>
		/// For CDX input, exports a ".rxn" or ".mol" sibling depending on whether reaction schemes
		/// exist. Any other input always gets a ".cdx" copy. If that input's extension contradicts
		/// its content, the input is deleted and a correctly typed sibling is written.
		/// </summary>
		private static void WriteStructureFiles(InputFile inputFile, ChemDrawCtl ctl, bool updateInputFile)
		{
			var contentFormat = ctl.ReactionSchemes.Count > 0 ? "rxn" : (ctl.Atoms.Count > 0 ? "mol" : null);
			if (inputFile.IsCdxFile)
			{
				if (updateInputFile)
				{
					ctl.Save();
				}
				if (ctl.Atoms.Count > 0)
				{
					if (contentFormat == "rxn")
					{
						ctl.SaveTo(inputFile.Path + ".rxn", CDFormat.CDFormatReactiveRXN);
					}
					else
					{
						ctl.SaveTo(inputFile.Path + ".mol", CDFormat.CDFormatMDLMolfile);
					}
				}
			}
			else
			{
				ctl.SaveTo(inputFile.Path + ".cdx", CDFormat.CDFormatCDX);
				// The ternary picks which mismatch to test: with reaction content a molfile input
				// is wrong; otherwise an rxn input is wrong.
				if (contentFormat == "rxn" ? inputFile.IsMolFile : inputFile.IsRxnFile)
				{
					// file naming extension mismatch with content
					File.Delete(inputFile.Path);
					// The suffix is appended to the full input name, e.g. "x.mol" holding a
					// reaction becomes "x.mol.rxn".
					if (contentFormat == "rxn")
					{
						ctl.SaveTo(inputFile.Path + ".rxn", CDFormat.CDFormatReactiveRXN);
					}
					else
					{
						ctl.SaveTo(inputFile.Path + ".mol", CDFormat.CDFormatMDLMolfile);
					}
				}
				else if (updateInputFile)
				{
					ctl.Save();
				}
			}
		}

		/// <summary>
		/// Returns the first reaction scheme of the file, or null when the file cannot be opened or
		/// has no schemes.
		/// </summary>
		public ELNReaction GetElnReaction(string filePath)
		{
			//get all ELN reactions from this file
			List<ELNReaction> reaction = GetElnReactions(filePath);

			if (reaction != null && reaction.Count > 0)
			{
				return reaction[0];
			}
			else
			{
				return null;
			}
		}

		public ELNReaction GetElnReaction(ChemDrawCtl ctl)
		{
			//get all ELN reactions from this file
			List<ELNReaction> reaction = GetElnReactions(ctl);
			
			// No null check is needed here, because GetElnReactions(ctl) always returns a list.
			if (reaction.Count > 0)
			{
				return reaction[0];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns null, not an empty list, when Open fails.
		/// </summary>
		public List<ELNReaction> GetElnReactions(string filePath)
		{
			List<ELNReaction> elnReactions = null;

			ChemDrawCtl ctl = GetChemDrawCtl();

			try
			{
				if (ctl.Open(filePath, true))
				{
					elnReactions = GetElnReactions(ctl);
				}
			}
			finally
			{
				ReleaseChemDrawCtl(ctl);
			}

			return elnReactions;
		}

		private List<ELNReaction> GetElnReactions(ChemDrawCtl ctl)
		{
			List<ELNReaction> elnReactions = new List<ELNReaction>();

			//iterate over all ELN reactions
			for (int i = 1; i <= ctl.ReactionSchemes.Count; i++)
			{
				ELNReaction r = new ELNReaction();
				ReactionScheme scheme = ctl.ReactionSchemes.Item(i);
				r.Reactants = new Compound[scheme.Reactants.Count];
				//Iterate over all reactants
				for (int j = 1; j <= scheme.Reactants.Count; j++)
				{
					Objects o = scheme.Reactants.Item(j);
					// Role id 1 is passed for reactants and 2 for products.
					Compound c = GetCompoundViaClipboard(o, 1);
					r.Reactants[j - 1] = c;
				}

				r.Products = new Compound[scheme.Products.Count];
				//Iterate over all products
				for (int j = 1; j <= scheme.Products.Count; j++)
				{
					Objects o = scheme.Products.Item(j);
					Compound c = GetCompoundViaClipboard(o, 2);
					r.Products[j - 1] = c;
				}
				// Only the first reactant of each scheme is flagged as base reactant; a scheme
				// without reactants has none flagged.
				if (r.Reactants.Length > 0)
				{
					r.Reactants[0].IsBaseReactant = true;
				}
				elnReactions.Add(r);
			}
			return elnReactions;
		}

		/// <summary>
		/// Converts a ChemDraw object set by copying it to the Windows clipboard and parsing it
		/// with ChemistryClipboard, then puts the earlier clipboard content back. A failed restore
		/// is only traced, while errors in Copy or parsing propagate before the restore runs.
		/// </summary>
		private Compound GetCompoundViaClipboard(Objects chemDrawCompound, int rxnRoleID = -1)
		{
			//save clipboard
			var iData = System.Windows.Forms.Clipboard.GetDataObject();
			chemDrawCompound.Copy();
			Compound returnCompound = ChemistryClipboard.GetCompound(3d);
			try
			{
				// Passing true keeps the restored data on the clipboard after the process exits.
				System.Windows.Forms.Clipboard.SetDataObject(iData, true);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("ChemDrawPlugin12.GetCompoundViaClipboard: " + ex.Message, "ERROR");
			}
			returnCompound.RxnRoleID = rxnRoleID;
			return returnCompound;
		}

		/// <summary>
		/// Returns null for null or empty input. Otherwise the bytes round-trip through a temporary
		/// input file and a temporary output file.
		/// </summary>
		public byte[] ConvertContent(byte[] cdxData, ChemDrawControl12.CDFormat format, int resolution = 0)
		{
			ChemDrawCtl ctl = null;
			byte[] data = null;
			if (cdxData != null && cdxData.Length > 0)
			{
				using (TempFile tfIn = new TempFile("cdx", cdxData))
				{
					using (TempFile tfOut = new TempFile("png"))
					{
						try
						{
							ctl = GetChemDrawCtl();
							ctl.Open(tfIn.GetPath(), false);
							ctl.SaveTo(tfOut.GetPath(), format, resolution);
							data = tfOut.GetBinaryContent();
						}
						finally
						{
							// The control is released inside both usings, so its document is
							// closed before the temp files are disposed.
							ReleaseChemDrawCtl(ctl);
						}
					}
				}
			}
			return data;
		}

		/// <summary>
		/// Static variant that passes the resolution straight to SaveAs, or Type.Missing when it is
		/// not positive, instead of changing the PNG preference. It closes the active document
		/// after a successful save and does nothing for a drawing without atoms.
		/// </summary>
		public static void SaveFiles(ChemDrawCtl ctl, CDFormat format, string sDestPath, int resolution = 0)
		{
			try
			{
				if (ctl.Atoms.Count > 0)
				{
					object missingType = Type.Missing;
					object ofmt = format;
					object oPath = sDestPath;
					object oRes = resolution > 0 ? (object)resolution : missingType;
					ctl.SaveAs(ref oPath, ref ofmt, ref oRes, ref missingType, ref missingType);
					ctl.ActiveDocument.Close(Type.Missing, Type.Missing); // to free file for deleting if necessary
				}

			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// A drawing without atoms produces no target file, because SaveTo skips it.
		/// </summary>
		private void ConvertFile(string sourcePath, string targetPath, CDFormat format, int resolution = 0)
		{
			ChemDrawCtl ctl = GetChemDrawCtl();
			try
			{
				ctl.Open(sourcePath, true);
				ctl.SaveTo(targetPath, format, resolution);
			}
			finally
			{
				ReleaseChemDrawCtl(ctl);
			}
		}

		public void ConvertToCdx(string sourcePath, string targetPath)
		{
			ConvertFile(sourcePath, targetPath, CDFormat.CDFormatCDX);
		}
		/// <summary>
		/// Allocate creates a new COM control on each call. Release closes the active document and
		/// frees the COM references, ignoring any error so cleanup does not throw.
		/// </summary>
		private class ChemDrawCtlFactory
		{

			public static ChemDrawCtl Allocate()
			{
				return new ChemDrawCtlClass();
			}

			public static void Release(ChemDrawCtl ctl)
			{
				Destroy(ctl);
			}

			private static void Destroy(ChemDrawCtl ctl)
			{
				if (ctl != null)
				{
					try
					{
						ctl.ActiveDocument.Close(Type.Missing, Type.Missing); // to free file for deleting if necessary
						Marshal.ReleaseComObject(ctl.ActiveDocument);
					}
					catch (Exception)
					{
						//ignore
					}
					try
					{
						Marshal.ReleaseComObject(ctl);
					}
					catch (Exception)
					{
						//ignore
					}
				}
				ctl = null;
			}
		}
	}
}
