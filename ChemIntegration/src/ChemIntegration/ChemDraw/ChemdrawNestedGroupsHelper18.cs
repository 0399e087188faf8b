/*
 * Opens a ChemDraw file via the ChemDrawControl18 COM control, deletes each top-level group that
 * holds another group, and saves the outcome under a second path. TryRemoveNestedGroups checks
 * that the molecular formula is unchanged after RemoveOuterGroups and traces the group tree before
 * and after. It throws instead of saving if the formula differs. TypeGroupOnly is the common
 * filter for entries of group type. LogStructure formats the tree through FillGroupList into a
 * GroupList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ChemIntegration.ChemDraw
{
    public static class ChemdrawNestedGroupsHelper18
    {
        /// <summary>
        /// Returns whether any group was deleted. The file is saved even when nothing changed, and
        /// nothing is saved if an earlier step throws.
        /// </summary>
        public static bool TryRemoveNestedGroups(string orgFilePath, string fixedFilePath)
        {

            bool changed = false;
            ChemDrawControl18.IChemDrawCtl ctl = null;
            try
            {
                ctl = new ChemDrawControl18.ChemDrawCtlClass();

                ctl.Open(orgFilePath, false);
                var formulaBefore = ctl.Objects == null ? string.Empty : ctl.Objects.Formula;

				ctl.LogStructure($"{nameof(ChemdrawNestedGroupsHelper18)}.{nameof(TryRemoveNestedGroups)}", "ORIG");
				changed = ctl.Groups.RemoveOuterGroups();
				ctl.LogStructure($"{nameof(ChemdrawNestedGroupsHelper18)}.{nameof(TryRemoveNestedGroups)}", "FIXED");

				var formulaAfter = ctl.Objects == null ? string.Empty : ctl.Objects.Formula;
                // Differing formulas mean the molecule changed, so the method throws and the fixed
                // file is not written.
                if (formulaBefore != formulaAfter)
                {
                    throw new ApplicationException($@"Formula mismatch between original and fixed molecule: ""{formulaBefore}""/""{formulaAfter}""");
                }

                ctl.SaveAs(fixedFilePath);
            }
            finally
            {
                // Runs even when Open, the formula check or SaveAs throws. The IsComObject test
                // avoids the ArgumentException that ReleaseComObject raises for a non-COM object.
                if (ctl != null && Marshal.IsComObject(ctl))
                {
                    Marshal.ReleaseComObject(ctl);
                }
                ctl = null;
            }
            return changed;
        }
		
		/// <summary>
		/// Only the collection's direct children are checked and deleted, and null yields false.
		/// Example: top-level group A with child group B and a fragment is deleted, and B itself is
		/// not visited.
		/// </summary>
		private static bool RemoveOuterGroups( this ChemDrawControl18.Groups groups)
        {
            bool retVal = false;
            if (groups != null)
            {
                IEnumerable<ChemDrawControl18.Group> groupsOnly = groups.TypeGroupOnly();

                // ToList captures the targets up front, so the Delete calls cannot change the
                // lazily filtered sequence mid-loop.
                var nestedGroups = groupsOnly.Where(x => x.Groups.TypeGroupOnly().Any()).ToList();
                
                foreach (var nestedGroup in nestedGroups)
                {
                    nestedGroup.Delete();
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Casts each element of the non-generic COM collection to Group and keeps only GroupType
        /// CDGroupType_Group, so fragments drop out. Evaluation is deferred.
        /// </summary>
        private static IEnumerable<ChemDrawControl18.Group> TypeGroupOnly(this ChemDrawControl18.Groups groups)
        {
            return from ChemDrawControl18.Group x in groups
                   where ChemDrawControl18.CDGroupType.CDGroupType_Group.Equals(x.GroupType)
                   select x;
        }

        public static bool HasNestedGroups(this ChemDrawControl18.IChemDrawCtl ctl)
        {
            return ctl.Groups.TypeGroupOnly().Where(x => x.Groups.TypeGroupOnly().Any()).Any();
        }

        /// <summary>
        /// Nested groups cause half broken ChemDraw structures (only primary module has values)
        /// Therefore removal is needed.
        /// Content has been moved to fragments
        /// </summary>
        private static bool RemoveInnerGroups(this ChemDrawControl18.Groups groups, int parentLevel = 0 )
        {
            // Recurses depth first, processing children at parentLevel + 1 before the group
            // itself. Level-0 groups stay, and every deeper group of group type is deleted.
            // Example: A holding B holding C deletes C, then B, and keeps A.
            IEnumerable<ChemDrawControl18.Group> groupsOnly = groups.TypeGroupOnly();

            bool changed = false;
            if (groupsOnly != null)
            {
                foreach (ChemDrawControl18.Group group in groupsOnly)
                {
                    changed |= group.Groups.RemoveInnerGroups(parentLevel + 1);
                    if (parentLevel > 0)
                    {
                        group.Delete();
                        changed = true;
                    }
                }
            }
            return changed;
        }

        private static void LogStructure(this ChemDrawControl18.IChemDrawCtl ctl, string callingMethod, string title)
        {
            GroupList groupList = new GroupList();
            FillGroupList(ctl.Groups, groupList);
            System.Diagnostics.Trace.WriteLine($"{ callingMethod } { title }\r\n{ groupList }", "DEBUG");
        }

        /// <summary>
        /// Msg is computed once with 4 spaces plus 4 per level, so ID 7 at level 1 becomes 8 spaces
        /// followed by "7 group".
        /// </summary>
        private class GroupListItem
        {
            public int Id { get; set; }

            public int ParentLevel { get; set; }

            public string Msg { get; set; }

            public GroupListItem(int id, int parentLevel, string tag)
            {
                Id = id;
                ParentLevel = parentLevel;
                string spaces = new string(' ', 4 * (1 + parentLevel));
                Msg = $@"{spaces }{id} {tag}";
            }
        }

        private class GroupList : List<GroupListItem>
        {
            public void Add(int id, int parentLevel, string tag)
            {
                GroupListItem itemToAdd = new GroupListItem(id, parentLevel, tag);
                // Keeps each ID only at its deepest level: shallower copies are dropped, and a
                // shallower newcomer is skipped. Example: ID 5 at level 0 and then at level 1
                // leaves only the level-1 line. Equal levels keep both entries.
                this.RemoveAll(x => x.Id == itemToAdd.Id && x.ParentLevel < itemToAdd.ParentLevel);
                if (!this.Any(x => x.Id == itemToAdd.Id && x.ParentLevel > itemToAdd.ParentLevel))
                {
                    base.Add(itemToAdd);
                }
            }

            public override string ToString()
            {
                return string.Join("\n", this.Select(x => x.Msg).ToArray());
            }
        }

        private static void FillGroupList(ChemDrawControl18.IChemDrawGroups groups, GroupList groupList, int parentLevel = 0)
        {
            // Visits entries of every type in pre-order, adding each before recursing one level
            // deeper into its children.
            foreach (ChemDrawControl18.IChemDrawGroup group in groups.Cast<ChemDrawControl18.IChemDrawGroup>())
            {
                string tag = "unknown";
                switch (group.GroupType)
                {
                    case ChemDrawControl18.CDGroupType.CDGroupType_Group:
                        tag = "group";
                        break;
                    case ChemDrawControl18.CDGroupType.CDGroupType_Fragment:
                        tag = $"fragment ({group.Atoms.Count} atoms)";
                        break;
                }

                groupList.Add(group.ID, parentLevel, tag);

                 FillGroupList(group.Groups, groupList, parentLevel + 1);
            }
        }

    }
}
