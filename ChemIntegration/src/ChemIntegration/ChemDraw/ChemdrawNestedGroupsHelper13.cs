/*
 * Drives the ChemDraw 13 COM control: it opens the original file, logs the group tree, deletes
 * each top-level plain group that directly contains another plain group, and logs the tree again.
 * It then checks that the molecular formula is unchanged and saves to the fixed path. The COM
 * object is released in all cases. Extension methods filter group collections down to plain
 * groups, and GroupList builds the indented tree used for debug tracing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ChemDrawControl13;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ChemIntegration.ChemDraw
{
    public static class ChemdrawNestedGroupsHelper13
    {

        /// <summary>
        /// Returns true when at least one group was deleted. The fixed file is saved even when
        /// nothing changed, but not when the formula check throws.
        /// </summary>
        public static bool TryRemoveNestedGroups(string orgFilePath, string fixedFilePath)
        {
            bool changed = false;
            IChemDrawCtl ctl = null;
            try
            {
                ctl = new ChemDrawCtlClass();
                ctl.Open(orgFilePath, false); // Open original molecule
                // A null Objects collection counts as an empty formula, so empty documents still
                // compare equal.
                var origFormula = ctl.Objects == null ? string.Empty : ctl.Objects.Formula;

                ctl.LogStructure(callingMethod: "ChemdrawNestedGroupsHelper13.TryRemoveNestedGroups", title: "ORIG");
                changed = ctl.Groups.RemoveOuterGroups();
                ctl.LogStructure(callingMethod: "ChemdrawNestedGroupsHelper13.TryRemoveNestedGroups", title: "FIXED");
                var fixedFormula = ctl.Objects == null ? string.Empty : ctl.Objects.Formula;

                // If deleting groups changed the formula, the throw skips SaveAs and the exception
                // reaches the caller's error handling.
                if (origFormula != fixedFormula)
                    throw new ApplicationException("Formula mismatch between original and fixed molecule: \"" + origFormula + "\"/\"" + fixedFormula + "\"");

                ctl.SaveAs(fixedFilePath); // Save fixed molecule
            }
            finally
            {
                // ReleaseComObject is called only for a real COM wrapper, so non-COM instances are
                // left alone.
                if (ctl != null && Marshal.IsComObject(ctl))
                    Marshal.ReleaseComObject(ctl);
                ctl = null;
            }

            return changed;
        }

        private static bool RemoveOuterGroups(this Groups groups)
        {
            bool changed = false;

            if (groups != null)
            {
                IEnumerable<Group> topLevelGroups = groups.TypeGroupOnly();

                // Only direct children are checked, so a group holding just fragments is kept. For
                // example, with A containing group B and C containing only fragments, only A is
                // deleted. ToList fixes the list before any deletion.
                var nestedTopLevelGroups = topLevelGroups.Where(x => x.Groups.TypeGroupOnly().Any()).ToList();

                foreach (var g in nestedTopLevelGroups)
                {
                    g.Delete();
                    changed = true;
                }
            }

            return changed;
        }

        private static IEnumerable<Group> TypeGroupOnly(this Groups groups)
        {
            // Fragments and any other group types are filtered out.
            return groups.Cast<Group>().Where(x => CDGroupType.kCDGroupType_Group.Equals(x.GroupType));
        }

        public static bool HasNestedGroups(this IChemDrawCtl ctl)
        {
                // Uses the same test as RemoveOuterGroups but only reports, without deleting.
                return ctl.Groups.TypeGroupOnly().Where(x => x.Groups.TypeGroupOnly().Any()).Any();
        }

        /// <summary>
        /// Recurses depth-first and deletes every plain group below the top level, keeping the
        /// top-level ones. For A containing B containing C, C is deleted first at level 2, then B
        /// at level 1, and A stays.
        /// </summary>
        private static bool RemoveInnerGroups(this Groups groups, int parentLevel = 0)
        {
            IEnumerable<Group> topLevelGroups = groups.TypeGroupOnly();
            bool changed = false;

            if (topLevelGroups != null)
            {
                foreach (var g in topLevelGroups)
                {
                    changed |= g.Groups.RemoveInnerGroups(parentLevel + 1);
                    if (parentLevel > 0)
                    {
                        g.Delete();
                        changed = true;
                    }
                }
            }
            return changed;
        }

        private static void LogStructure(this IChemDrawCtl ctl, string callingMethod, string title)
        {
            var groupList = new GroupList();
            FillGroupList(ctl.Groups, groupList);
            Trace.WriteLine( callingMethod + " " + title + "\r\n" + groupList.ToString(), "DEBUG");
        }

        private static void FillGroupList(IChemDrawGroups groups, GroupList groupList, int parentLevel = 0)
        {
            string type;
            // Records every group, whatever its type, at its depth and then descends into its
            // child groups; types other than group or fragment are labelled "unknown".
            foreach (IChemDrawGroup group in groups.Cast<IChemDrawGroup>())
            {
                type = "unknown";
                switch (group.GroupType)
                {
                    case CDGroupType.kCDGroupType_Group:
                        type = "group";
                        break;
                    case CDGroupType.kCDGroupType_Fragment:
                        type = "fragment (" + group.Atoms.Count + " atoms)";
                        break;
                }

                groupList.Add(group.ID, parentLevel, type);
                FillGroupList(group.Groups, groupList, parentLevel + 1);
            }
        }

        private class GroupListItem
        {
            public int Id { get; set; }
            public int ParentLevel { get; set; }
            public string Msg { get; set; }

            public GroupListItem(int id, int parentLevel, string tag)
            {
                this.Id = id;
                this.ParentLevel = parentLevel;
                // Indent is 4 spaces per level plus 4, so level 2 gets 12 spaces.
                var indent = new string(' ', (4) * (1 + parentLevel));
                this.Msg = indent + id + " " + tag;
            }
        }

        private class GroupList : List<GroupListItem>
        {
            public void Add(int id, int parentLevel, string tag)
            {
                var item = new GroupListItem(id, parentLevel, tag);
                // Keeps each ID only at the deepest level seen. For example, ID 7 at level 0 then
                // level 1 leaves only level 1, while two entries at the same level are both kept.
                RemoveAll(x => x.Id == item.Id && x.ParentLevel < item.ParentLevel);
                if (!this.Any(x => x.Id == item.Id && x.ParentLevel > item.ParentLevel))
                    this.Add(item);
            }

            public override string ToString()
            {
                return string.Join("\n", this.Select(x => x.Msg).ToArray());
            }
        }
    }
}
