/*
 * Keeps the raws under a JointRaw in step after one raw changes. TableSynchro searches three
 * levels in turn and acts at the first level that contains the changed raw: first the parent's
 * joint raws, then their joint children, then the whole trees below those children. Depending on
 * the ActPtn, it either resizes sibling JointRaws to the same joint count or copies a sample's Len
 * onto its siblings. Patterns it does not handle are only logged.
 */
namespace IceTray.Rawser.Control {
    using IceTray.Act;
    using IceTray.Raws;
    using IceTray.Raws.Joint;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal static class SynchroSystem {
        internal static void TableSynchro(JointRaw parent, RawBar changed, ActPtn ptn) {
            if (changed == null) return;
            List<RawBar> Tank = parent.GetRaws(RawsMode.Joint);
            if (FirstSearch(parent, Tank, changed, ptn))
                return;
            foreach (RawBar tankraw in Tank)
                if (SecondSearch(parent, Tank, tankraw, changed, ptn))
                    return;
            foreach (RawBar tankraw in Tank)
                if (ThirdEndSearch(parent, tankraw, changed, ptn))
                    return;
        }
        private static bool FirstSearch(RawBar top, List<RawBar> tank, RawBar changed, ActPtn ptn) {
            if (tank.Contains(changed)) {
                // For Add, the changed raw takes its joint count from the first other sibling. For
                // Rem, every other sibling takes its joint count from the changed raw.
                if (ptn == ActPtn.Add)
                    First_Add(tank, changed);
                else if (ptn == ActPtn.Rem)
                    First_Rev(tank, changed);
                else if (ptn == ActPtn.Len) { }
                else
                    IceForm.DebugState("シンクロ：アナザー発生");
                // Returns true even for Len or an unhandled pattern, which still ends the
                // search in TableSynchro.
                return true;
            }
            return false;
        }
        /// <summary>
        /// Runs when changed is a joint child of check. For Add, every other JointRaw in the tank
        /// is matched to check's joint count. For Rem or Len, changed's Len is copied onto its
        /// siblings inside check.
        /// </summary>
        private static bool SecondSearch(RawBar top, List<RawBar> tank, RawBar check, RawBar changed, ActPtn ptn) {
            List<RawBar> checkRaw = check.GetRaws(RawsMode.Joint);
            if (checkRaw.Contains(changed)) {
                if (ptn == ActPtn.Add)
                    First_Rev(tank, check);
                else if (ptn == ActPtn.Rem || ptn == ActPtn.Len)
                    LenSynchro(checkRaw, changed);
                else
                    IceForm.DebugState("シンクロ：アナザー発生");
                return true;
            }
            return false;
        }
        /// <summary>
        /// Looks one level deeper. For the first joint child of check whose full raw tree holds
        /// changed, that child's Len is copied to check's other children, for each of the three
        /// handled patterns.
        /// </summary>
        private static bool ThirdEndSearch(RawBar top, RawBar check, RawBar changed, ActPtn ptn) {
            List<RawBar> checkRaw = check.GetRaws(RawsMode.Joint);
            foreach (RawBar checkraw in checkRaw) {
                List<RawBar> allRaw = checkraw.GetAllRaws();
                if (allRaw.Contains(changed)) {
                    if (ptn == ActPtn.Add || ptn == ActPtn.Rem || ptn == ActPtn.Len)
                        LenSynchro(checkRaw, checkraw);
                    else
                        IceForm.DebugState("シンクロ：アナザー発生");
                    return true;
                }
            }
            return false;
        }
        private static void First_Add(List<RawBar> tank, RawBar changed) {
            // If the tank holds only the changed raw, the method returns and nothing is resized.
            RawBar newRaw = tank.FirstOrDefault(r => r != changed);
            if (newRaw == null) return;
            JointRaw c = changed as JointRaw;
            JointRaw n = newRaw as JointRaw;
            if (c == null || n == null) throw new Exception();
            AddOrRem(c, n);
        }
        private static void First_Rev(List<RawBar> tank, RawBar changed) {
            // Raws that are not JointRaw are dropped from the targets. The query is lazy, so
            // Count() and the later loop each enumerate it again.
            IEnumerable<JointRaw> addItems = tank.Select(r => r as JointRaw).Where(r => r != null && r != changed);
            if (addItems.Count() == 0) return;
            JointRaw ch = changed as JointRaw;
            if (ch == null) throw new Exception();
            AddOrRem(addItems, ch);
        }

        private static void AddOrRem(IEnumerable<JointRaw> ts, JointRaw sample) {
            foreach (JointRaw joint in ts) AddOrRem(joint, sample);
        }
        /// <summary>
        /// Matches target's joint count to sample's. For example, sample 5 and target 3 give Sub 2,
        /// so two default raws carrying target's Len are appended. Sample 2 and target 4 give Sub
        /// -2, so raws are removed from the end.
        /// </summary>
        private static void AddOrRem(JointRaw target, JointRaw sample) {
            List<RawBar> tRaws = target.GetRaws(RawsMode.Joint);
            int Sub = sample.GetRaws(RawsMode.Joint).Count - tRaws.Count;
            if (0 < Sub) {
                for (int i = 0; i < Sub; i++) {
                    RawBar nRaw = target.GetDefaultRaw();
                    nRaw.Len = target.Len;
                    target.AddJoinner(nRaw, tRaws.Count + i);
                }
            } else if (Sub < 0) {
                for (int i = 0; i < -Sub; i++) {
                    RawBar remRaw = tRaws[tRaws.Count - 1 - i];
                    target.RemoveJoint(remRaw);
                }
            }
        }

        /// <summary>
        /// A CubePrime gets its Len set, a SpritCube gets SecretLen instead, and any other type is
        /// logged and left unchanged.
        /// </summary>
        private static void LenSynchro(List<RawBar> tank, RawBar sample) {
            int Len = sample.Len;
            foreach (RawBar raw in tank) if (raw != sample) {
                    if (raw is CubePrime) raw.Len = Len;
                    else if (raw is SpritCube) (raw as SpritCube).SecretLen = Len;
                    else IceForm.DebugState("サポート外：LenSynchro");
                }
        }
    }
}
