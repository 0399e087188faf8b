/*
 * Wraps a ChemDraw COM control to open chemistry files and export derived data, images and
 * converted formats. Each public operation allocates a fresh control through the nested factory,
 * opens a file or temp file, saves outputs through the SaveTo extension, and releases the control
 * in a finally block. CreateOutputFiles writes sibling files named by appending suffixes such as
 * .mol, .rxn, .cdx, .png, .formula, .molweight and .elnreaction to the input path. Reaction data
 * is gathered per scheme by copying each reactant and product shape to the clipboard and parsing
 * it back. No control is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ChemDrawControl13;
using Common = ChemIntegration.Common;
using ChemIntegration.Common;
using ChemIntegration.Common.Model;

namespace ChemIntegration.ChemDraw
{
    public class ChemDrawPlugin13 : IChemDrawPlugin, IDisposable
    {
        #region Properties

        public int Version { get { return 13; } }

        #endregion //Properties

		#region NestedClasses

		/// <summary>
		/// Pairs control creation with teardown, so every caller goes through Allocate and Release
		/// rather than touching COM lifetimes directly.
		/// </summary>
		class ChemDrawCtlFactory
		{
			public static ChemDrawCtl Allocate()
			{
				return new ChemDrawCtlClass();
			}

			public static void Release(ChemDrawCtl ctl)
			{
				Destroy(ctl);
			}

			/// <summary>
			/// Null is tolerated, so a caller whose allocation threw can still call Release from
			/// its finally block.
			/// </summary>
			static void Destroy(ChemDrawCtl ctl)
			{
				if (ctl != null)
				{
					// The document is closed and released before the control itself; each step has
					// its own try so a failing document close still lets the control be released,
					// and teardown cannot replace an exception already in flight.
					try
					{
						ctl.ActiveDocument.Close();
						Marshal.ReleaseComObject(ctl.ActiveDocument);
					}
					catch (Exception)
					{ }
					try
					{
						Marshal.ReleaseComObject(ctl);
					}
					catch (Exception)
					{ }
				}
				ctl = null;
			}
		}

		#endregion // NestedClasses

		#region CTOR

		public ChemDrawPlugin13()
        {
        }

		#endregion // CTOR

		#region IDisposable Members

		public bool IsDisposed { get; private set; }

		/// <summary>
		/// Only the flag is set; the class has no fields holding a control, since each method
		/// releases its own control before returning.
		/// </summary>
		public void Dispose()
		{
			IsDisposed = true;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns the control's version string, or an empty string if the control cannot be
		/// created or queried; the control is released either way.
		/// </summary>
		public string GetCtlVersion()
        {
			ChemDrawCtl ctl = null;
			var sVersion = string.Empty;
            try
			{
				ctl = GetChemDrawCtl();
				sVersion = ctl.Version;
			}
			catch (Exception)
			{
                sVersion = string.Empty;
            }
			finally
			{
                ReleaseChemDrawCtl(ctl);
            }
            return sVersion;
        }

		private ChemDrawCtl GetChemDrawCtl()
		{
			return ChemDrawCtlFactory.Allocate();
		}

		private void ReleaseChemDrawCtl(ChemDrawCtl ctl)
		{
			ChemDrawCtlFactory.Release(ctl);
		}

		/// <summary>
		/// The compound's native bytes are written to a temp compound.cdx and opened read-only so
		/// formula and weight can be read from the control. Structure is filled only when null or
		/// empty, and the image only when it is null or 0 or 1 bytes long.
		/// </summary>
		public void SetDerivedProperties(Common.Model.Compound compound)
		{
			var ctl = GetChemDrawCtl();

			var tempFolder = new TempFolder();
			try
			{
				var compoundCdx = Path.Combine(tempFolder.FullName, "compound.cdx");
				File.WriteAllBytes(compoundCdx, compound.NativeFile);

				ctl.Open(compoundCdx, ReadOnly: true);

				compound.Formula = ctl.Objects.Formula;
				compound.MolWeight = ctl.Objects.MolecularWeight;

				if (string.IsNullOrEmpty(compound.Structure))
				{
					var mol = compoundCdx + ".mol";
					// Boxed into object because SaveAs takes its file argument by reference.
					object file = mol;
					ctl.SaveAs(ref file);
					compound.Structure = File.ReadAllText(mol);
				}

				if (compound.ImageByteArray == null || compound.ImageByteArray.Length <= 1)
				{
					var compoundPng = compoundCdx + ".png";
					// SaveTo writes nothing when the document has no atoms, so the Exists check
					// keeps the image unchanged in that case.
					ctl.SaveTo(compoundPng, CDFormat.cdExternal_PNG, 300);
					if (File.Exists(compoundPng))
					{
						compound.ImageByteArray = File.ReadAllBytes(compoundPng);
					}
				}
			}
			finally
			{
				ReleaseChemDrawCtl(ctl);
			}
		}

		/// <summary>
		/// Opens the file read-only and writes derived files beside it; nothing is written if the
		/// open fails.
		/// </summary>
		public void CreateOutputFiles(string filePath, bool createElnReaction)
		{
			var inputFile = new InputFile(filePath);

			var ctl = GetChemDrawCtl();
			try
			{
				if (ctl.Open(inputFile.Path, ReadOnly: true))
				{
					bool bIsReactionScheme = (ctl.ReactionSchemes.Count > 0);
					// A document containing a reaction scheme is never treated as a single
					// structure, even though it also has atoms.
					bool bIsStructure = !bIsReactionScheme && (ctl.Atoms.Count > 0);

					// When ChemdrawNestedGroupsHelper13.HasNestedGroups reports true and no ELN
					// reaction is wanted, the control is cleared, the helper rewrites the file on
					// disk, and the file is reopened so every later export reads the rewritten
					// content.
					if (!createElnReaction && ChemdrawNestedGroupsHelper13.HasNestedGroups(ctl))
					{
						ctl.Objects.Clear();
						ChemdrawNestedGroupsHelper.TryRemoveNestedGroups(inputFile.Path);
						ctl.Open(inputFile.Path, ReadOnly: true);
					}

					// Passing false means the input file itself is not saved here, only companion
					// files are written.
					WriteStructureFiles(inputFile, ctl, false);

					// molecular formula derived from molecule for single compounds

					if (bIsStructure)
					{
						var weight = ctl.Objects.MolecularWeight;
						if (weight >= 0)
						{
							// The en-GB culture fixes the decimal separator as a period, so a
							// weight of 180.16 is written as 180.16 whatever the machine culture.
							// A negative weight produces no file.
							File.WriteAllText(inputFile.Path + ".molweight", weight.ToString(CultureInfo.CreateSpecificCulture("en-GB")));
						}
						var formula = ctl.Objects.Formula;
						if (!string.IsNullOrEmpty(formula))
						{
							File.WriteAllText(inputFile.Path + ".formula", formula);
						}
					}
					else if (bIsReactionScheme)
					{
						if (createElnReaction)
						{
							var reaction = GetElnReaction(ctl);
							// The reaction carries the original file bytes and editor type before
							// being serialized to JSON bytes.
							reaction.NativeFile = inputFile.GetBytes();
							reaction.NativeFileType = ChemIntegration.Common.Model.EditorType.ChemDraw;
							var bytes = Pelrizo.ElnAPI.Helper.SerializationHelper.JsonSerialize(reaction, false);
							File.WriteAllBytes(inputFile.Path + ".elnreaction", bytes);
						}
					}

					try
					{
						// The image is first rendered at 300 to a .300.png file, then rescaled
						// into the .png file with a minimum scale factor of 0.32; any failure here
						// is only traced.
						var imagePath = inputFile.Path + ".300.png";
						ctl.SaveTo(imagePath, CDFormat.cdExternal_PNG, 300);

						var resizedImageFilePath = inputFile.Path + ".png";
						const float minCompoundPictureScaleFactor = 0.32f;
						ChemIntegration.Common.ImageHelper.RescaleImageFile(imagePath, resizedImageFilePath, minCompoundPictureScaleFactor);

					}
					catch (Exception ex)		// to save a single element is optional thus do not throw an ex
					{
						System.Diagnostics.Trace.WriteLine("ChemDrawPlugin13.CreateOutputFiles: " + ex.Message, "ERROR");
					}
				}
			}
			finally
			{
				ReleaseChemDrawCtl(ctl);
			}
		}

		/// <summary>
		/// For CDX input, the input is saved only when updateInputFile is true, and a .rxn
		/// (reaction) or V3000 .mol (structure) is written only if atoms exist. Other input always
		/// gets a .cdx copy.
		/// </summary>
		private static void WriteStructureFiles(InputFile inputFile, ChemDrawCtl ctl, bool updateInputFile)
		{
			bool isReactionScheme = ctl.ReactionSchemes.Count > 0;
			if (inputFile.IsCdxFile)
			{
				if (updateInputFile)
				{
					ctl.Save();
				}

				if (ctl.Atoms.Count > 0)
				{
					if (isReactionScheme)
					{
						ctl.SaveTo(inputFile.Path + ".rxn", CDFormat.cdExternal_RXN);
					}
					else
					{
						ctl.SaveTo(inputFile.Path + ".mol", CDFormat.cdExternal_MDLMOLV3000);
					}
				}
			}
			else
			{
				ctl.SaveTo(inputFile.Path + ".cdx", CDFormat.cdFiletype_ChemDrawInteractiveDocument);

				// The input is replaced when its type does not match its content; for example
				// a.mol holding a reaction scheme yields a.mol.cdx, a.mol is deleted, and
				// a.mol.rxn is written.
				var deleteAndUpdate = isReactionScheme ? inputFile.IsMolFile : inputFile.IsRxnFile;
				if (deleteAndUpdate)
				{
					// caller calls GetCreatedFileInfos so input-file (mol/rxn for).....
					File.Delete(inputFile.Path); // ....mol/rxn is no longer needed

					if (isReactionScheme)
					{
						ctl.SaveTo(inputFile.Path + ".rxn", CDFormat.cdExternal_RXN);
					}
					else
					{
						ctl.SaveTo(inputFile.Path + ".mol", CDFormat.cdExternal_MDLMOLV3000);
					}
				}
				else if (updateInputFile)
				{
					ctl.Save();
				}
			}
		}

		public ELNReaction GetElnReaction(string filePath)
		{
			var reactions = GetElnReactions(filePath);
			// Null when the file could not be opened or holds no reaction scheme; that null is
			// passed on to the helper and returned as is.
			var first = reactions != null && reactions.Count > 0 ? reactions[0] : null;
			// File .elnreaction does not exist with Share as reaction - related to new 2022-11 CD
			// v18 wants to have a box around reaction arrow and +
			ChemdrawNestedGroupsHelper.TryRemoveNestedGroups(first);
			return first;
		}

		public ELNReaction GetElnReaction(ChemDrawCtl ctl)
		{
			var reactions = GetElnReactions(ctl);
			// No null check is needed because the control overload of GetElnReactions always
			// returns a list, possibly empty.
			var first = reactions.Count > 0 ? reactions[0] : null;
			// File .elnreaction does not exist with Share as reaction - related to new 2022-11 CD
			// v18 wants to have a box around reaction arrow and +
			ChemdrawNestedGroupsHelper.TryRemoveNestedGroups(first);
			return first;
		}

		public List<ELNReaction> GetElnReactions(string filePath)
		{
			// Stays null when the file cannot be opened, which lets callers tell that apart from a
			// file with no reactions (an empty list).
			List<ELNReaction> reactions = null;
			var ctl = GetChemDrawCtl();

			try
			{
				if (ctl.Open(filePath, true))
				{
					reactions = GetElnReactions(ctl);
				}
			}
			finally
			{
				ReleaseChemDrawCtl(ctl);
			}
			return reactions;
		}

		private List<ELNReaction> GetElnReactions(ChemDrawCtl ctl)
        {
            List<ELNReaction> reactions = new List<ELNReaction>();

            // The control's collections are indexed from 1, so each j maps to array slot j - 1.
            for (int i = 1; i <= ctl.ReactionSchemes.Count; i++)
            {
                var reactionScheme = ctl.ReactionSchemes.Item(i);

				var elnReaction = new ELNReaction();

				elnReaction.Reactants = new Common.Model.Compound[reactionScheme.Reactants.Count];
				for (int j = 1; j <= reactionScheme.Reactants.Count; j++)
				{
					var spShape = reactionScheme.Reactants.Item(j);
					var compound = GetCompoundViaClipboard(spShape, (int)ReactionSchemeRoleConstants.kReactantRole);
					elnReaction.Reactants[j - 1] = compound;
				}

                elnReaction.Products = new Common.Model.Compound[reactionScheme.Products.Count];
				for (int j = 1; j <= reactionScheme.Products.Count; j++)
				{
					var spShape = reactionScheme.Products.Item(j);
					var compound = GetCompoundViaClipboard(spShape, (int)ReactionSchemeRoleConstants.kProductRole);
					elnReaction.Products[j - 1] = compound;
				}

				// Only the first reactant is flagged; products and reactions without reactants get
				// no base flag.
				if (elnReaction.Reactants.Length > 0)
				{
					// in ChemDraw there is no role like BaseReactant... we take the first
					elnReaction.Reactants[0].IsBaseReactant = true;
				}

				reactions.Add(elnReaction);
			}

            return reactions;
        }

		/// <summary>
		/// Copies one shape to the clipboard, reads it back as a compound with a minimum scale
		/// factor of 3, then puts the previous clipboard data back. rxnRoleID defaults to -1 when
		/// no role is given.
		/// </summary>
		private Compound GetCompoundViaClipboard(IChemDrawObjects chemDrawCompound, int rxnRoleID = -1)
		{
			// ELN reaction-scheme custom format ChemistryClipobardElnReaction stores components + role-type ---> ChemDraw-Clipboard contains reaction-arrow margins
			// why not a copy to temp-file: 1. only the spShape is copied to clipboard ... with my solution .... whole document is copied
			// 2. the solution with temp-file, which includes reaction-arrow is bad for dialog only  (elnreaction-file), but bad for gm-preview

			IDataObject oldObj = Clipboard.GetDataObject();
			chemDrawCompound.Copy();

			var compound = ChemIntegration.Common.ChemistryClipboard.GetCompound(minScaleFactor: 3);

			try
			{
				// Passing true keeps the restored data on the clipboard after the application
				// exits; a restore failure is only traced, and the compound is still returned.
				Clipboard.SetDataObject(oldObj, true);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("ChemDrawPlugin13.GetCompoundViaClipboard: " + ex.Message, "ERROR");
			}

			// ELNReaction will be serialized in other data-stream as elnreaction-file, so write needless info for self deserializing only
			compound.RxnRoleID = rxnRoleID;

			return compound;
		}

		/// <summary>
		/// Returns null for null or empty input. The bytes go to a temp .cdx opened read-write, are
		/// saved in the requested format to a temp file named with a png extension whatever the
		/// format, and are read back before both temp files are disposed.
		/// </summary>
		public byte[] ConvertContent(byte[] cdxData, CDFormat format, int resolution = 0)
		{
			ChemDrawCtl ctl = null;
			byte[] convertedData = null;

			if (cdxData != null && cdxData.Length > 0)
			{
				using (TempFile chemDrawFile = new TempFile("cdx", cdxData))
				{
					using (TempFile convertedFile = new TempFile("png"))
					{
						try
						{
							ctl = GetChemDrawCtl();

							ctl.Open(chemDrawFile.GetPath(), ReadOnly: false);

							ctl.SaveTo(convertedFile.GetPath(), format, resolution);
								
							convertedData = convertedFile.GetBinaryContent();
						}
						finally
						{
							ReleaseChemDrawCtl(ctl);
						}
					}
				}
			}
			return convertedData;
		}

		/// <summary>
		/// The caller owns the control and its open document; nothing is saved when there are no
		/// atoms.
		/// </summary>
		public static void SaveFiles(ChemDrawCtl ctl, CDFormat format, string sDestPath, int resolution = 0)
		{
			try
			{
				if (ctl.Atoms.Count == 0)
				{
					// nothing to save... return silently
					return;
				}

				object missing = Type.Missing;
				object _format = format;
				object destPath = sDestPath;
				// A non-positive resolution is passed as Type.Missing so SaveAs treats that
				// argument as omitted.
				object _resolution = resolution > 0 ? resolution : missing;

				ctl.SaveAs(ref destPath, ref _format, ref _resolution, ref missing, ref missing);

				// close the currently opened document --> tmp-file may be deleted almost immediatly...
				ctl.ActiveDocument.Close();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Opens the source read-only; with the default resolution of 0, SaveTo leaves the PNG
		/// preference untouched.
		/// </summary>
		private void ConvertFile(string sourcePath, string targetPath, CDFormat format, int resolution = 0)
		{
			ChemDrawCtl ctl = GetChemDrawCtl();

			try
			{
				ctl.Open(sourcePath, ReadOnly: true);
				ctl.SaveTo(targetPath, format, resolution);
			}
			finally
			{
				ReleaseChemDrawCtl(ctl);
			}
        }

		public void ConvertToCdx(string sourcePath, string targetPath)
		{
			ConvertFile(sourcePath, targetPath, CDFormat.cdFiletype_ChemDrawInteractiveDocument);
		}

		#endregion // Methods
    }

	public static class ChemDrawCtlExtensions13
	{
		/// <summary>
		/// http://www.perkinelmer.ie/CMSResources/Images/46-144308BRO_ChemDrawAutomationQuickGuide.pdf
		/// </summary>
		/// <param name="sDestPath"></param>
		/// <param name="format"></param>
		/// <param name="resolution"></param>
		public static void SaveTo(this IChemDrawCtl ctl,
								  string sDestPath, CDFormat format, int resolution = 0)
		{
			try
			{
				if (ctl.Atoms.Count == 0)
				{
					// in any case save a version from PNG... return silently
					return;
				}

				object destPath = sDestPath;
				object _format = format;
				int originalResolution = 0;
				// The application-wide PNG resolution is swapped only for PNG output with a
				// positive resolution and restored in the finally block. For example, a preference
				// of 96 and a call with 300 sets 300, saves, then restores 96. Other formats
				// ignore resolution.
				if (resolution > 0 && CDFormat.cdExternal_PNG.Equals(format))
				{
					originalResolution = ctl.Application.Preferences.PNGResolution;
					ctl.Application.Preferences.PNGResolution = resolution;
				}

				try
				{
					ctl.SaveAs(ref destPath, ref _format);
				}
				finally
				{
					if (originalResolution > 0)
					{
						ctl.Application.Preferences.PNGResolution = originalResolution;
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
	}
}
