/*
 * Uses a ChemDraw 15 control to flatten group hierarchies in a structure file.
 * TryRemoveNestedGroups opens the file and deletes each top-level plain group that contains
 * another plain group. It then checks that the molecular formula is unchanged and saves the result
 * to a second path. Group trees are traced before and after through a GroupList that renders one
 * indented line per group, and HasNestedGroups applies the same nesting test without changing
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ChemDrawControl15;

namespace ChemIntegration.ChemDraw
{
	public static class ChemdrawNestedGroupsHelper15
	{
		/// <summary>
		/// Returns true only if at least one group was deleted. A formula change throws before
		/// saving, and the COM control is released in every case.
		/// </summary>
		public static bool TryRemoveNestedGroups(string orgFilePath, string fixedFilePath)
		{
			var success = false;
			IChemDrawCtl cdCtrl = null;
			try
			{
				cdCtrl = new ChemDrawCtlClass();
				cdCtrl.Open(orgFilePath, false);
				{
					var origFormula = cdCtrl.Objects == null ? string.Empty : cdCtrl.Objects.Formula;
					LogStructure(cdCtrl, "ChemdrawNestedGroupsHelper15.TryRemoveNestedGroups", "ORIG");
					success = cdCtrl.Groups.RemoveOuterGroups();
					LogStructure(cdCtrl, "ChemdrawNestedGroupsHelper15.TryRemoveNestedGroups", "FIXED");
					var fixedFormula = cdCtrl.Objects == null ? string.Empty : cdCtrl.Objects.Formula;
					// If the formula differs, the exception skips SaveAs, so no fixed file is
					// written.
					if (origFormula != fixedFormula)
					{
						throw new ApplicationException("Formula mismatch between original and fixed molecule: \"" + origFormula + "\"/\"" + fixedFormula + "\"");
					}
				}
				cdCtrl.SaveAs(fixedFilePath);
			}
			finally
			{
				if (cdCtrl != null && Marshal.IsComObject(cdCtrl))
				{
					Marshal.ReleaseComObject(cdCtrl);
				}
				cdCtrl = null;
			}
			return success;
		}
		
		private static bool RemoveOuterGroups(this Groups groups)
		{
			var success = false;
			if (groups != null)
			{
				var groupRef = groups.TypeGroupOnly();
				// ToList materializes the selection before deleting, so deletions do not alter the
				// sequence being enumerated.
				var groupRefs = groupRef.Where(x => x.Groups.TypeGroupOnly().Any()).ToList();
				foreach (var chemDrawGroup in groupRefs)
				{
					chemDrawGroup.Delete();
					success = true;
				}
			}
			return success;
		}

		/// <summary>
		/// Keeps only groups of type CDGroupTypeGroup, dropping fragments and other kinds.
		/// </summary>
		private static IEnumerable<Group> TypeGroupOnly(this Groups groups)
		{
			return groups.Cast<Group>().Where(x => CDGroupType.CDGroupTypeGroup.Equals(x.GroupType));
		}

		public static bool HasNestedGroups(this IChemDrawCtl ctl)
		{
			return ctl.Groups.TypeGroupOnly().Where(x => x.Groups.TypeGroupOnly().Any()).Any();
		}

		/// <summary>
		/// Recurses depth-first and deletes every group below the top level while keeping top-level
		/// ones. For example, A containing B containing C deletes C first, then B.
		/// </summary>
		private static bool RemoveInnerGroups(this Groups groups, int parentLevel = 0)
		{
			var groupRef = groups.TypeGroupOnly();
			var success = false;
			if (groupRef != null)
			{
				foreach (var chemDrawGroup in groupRef)
				{
					success |= chemDrawGroup.Groups.RemoveInnerGroups(parentLevel + 1);
					if (parentLevel > 0)
					{
						chemDrawGroup.Delete();
						success = true;
					}
				}
			}
			return success;
		}
		
		private static void LogStructure(this IChemDrawCtl ctl, string callingMethod, string title)
		{
			var groupList = new GroupList();
			ctl.Groups.FillGroupList(groupList);
			System.Diagnostics.Trace.WriteLine(callingMethod + " " + title + "\r\n" + groupList.ToString(), "DEBUG");
		}

		/// <summary>
		/// Walks the group tree depth-first, recording each group's id, depth and label; fragments
		/// include their atom count.
		/// </summary>
		private static void FillGroupList(this IChemDrawGroups groups, GroupList groupList, int parentLevel = 0)
		{
			foreach (var group in groups.Cast<IChemDrawGroup>())
			{
				var tag = "unknown";
				switch (group.GroupType)
				{
					case CDGroupType.CDGroupTypeGroup:
						tag = "group";
						break;
					case CDGroupType.CDGroupTypeFragment:
						tag = "fragment (" + group.Atoms.Count + " atoms)";
						break;
				}
				groupList.Add(group.ID, parentLevel, tag);
				group.Groups.FillGroupList(groupList, parentLevel + 1);
			}
		}

		private class GroupListItem
		{
			public int Id { get; set; }
			public int ParentLevel { get; set; }
			public string Msg { get; set; }
			public GroupListItem(int id, int parentLevel, string tag)
			{
				Id = id;
				ParentLevel = parentLevel;
				// Indent is four spaces per level plus one, e.g. depth 1 gives eight spaces.
				var prefix = new string(' ', 4 * (1 + parentLevel));
				Msg = prefix + id + " " + tag;
			}
		}

		private class GroupList : List<GroupListItem>
		{
			/// <summary>
			/// Earlier entries with the same id at a shallower depth are removed. The new entry is
			/// dropped if that id is already listed deeper, so a group seen at several depths
			/// appears at its deepest one.
			/// </summary>
			public void Add(int id, int parentLevel, string tag)
			{
				var item = new GroupListItem(id, parentLevel, tag);
				// remove old entries
				RemoveAll(x => x.Id == item.Id && x.ParentLevel < item.ParentLevel);
				if (!this.Any(x => x.Id == item.Id && x.ParentLevel > item.ParentLevel))
				{
					base.Add(item);
				}
			}
			public override string ToString()
			{
				return string.Join("\n", this.Select(x => x.Msg).ToArray());
			}
		}
	}
}
