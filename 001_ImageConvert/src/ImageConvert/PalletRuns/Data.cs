/*
 * Describes where to find a layer group in a layer tree and which role its children get. Each
 * command is a list of steps (Under = first child, SecondUndes = second child, Top = last child)
 * plus a RoleC. Two shared command lists, Default and DirectStack, are built lazily, and
 * Run_Core_Old walks each step list from the bank root.
 */
using System;
using System.Collections.Generic;

namespace ImageConvert.PalletRuns {
    class PalletCommand {

        private static List<PalletCommand> commands;
        static object lockObj = new Object();
        public static List<PalletCommand> Default {
            get {
                // The lock ensures each list is built only once even when first read from several
                // threads. The returned lists are shared, so changes a caller makes are seen by
                // every later caller.
                lock(lockObj) {
                    if(commands == null) {
                        commands = new List<PalletCommand>();
                        PalletCommand com1 = new PalletCommand();
                        // Steps: first child of first child → Base; last child of first child →
                        // Cover; first child of last child → Border. Order matters, because
                        // earlier commands claim layers before later ones.
                        com1.AddLocat(LocatC.Under); com1.AddLocat(LocatC.Under); com1.Role = RoleC.Base;

                        PalletCommand com2 = new PalletCommand();
                        com2.AddLocat(LocatC.Under); com2.AddLocat(LocatC.Top); com2.Role = RoleC.Cover;

                        PalletCommand com3 = new PalletCommand();
                        com3.AddLocat(LocatC.Top); com3.AddLocat(LocatC.Under); com3.Role = RoleC.Border;

                        commands.AddRange(new PalletCommand[] { com1, com2, com3 });
                    }
                }
                return commands;
            }
        }

        static List<PalletCommand> _bComands;
        public static List<PalletCommand> DirectStack {
            get {
                lock(lockObj) {
                    if(_bComands == null) {
                        _bComands = new List<PalletCommand>();
                        PalletCommand com1 = new PalletCommand();
                        // The direct layout uses the first child as Base and the second child as
                        // Border, with no Cover group.
                        com1.AddLocat(LocatC.Under); com1.Role = RoleC.Base;
                        PalletCommand com3 = new PalletCommand();
                        com3.AddLocat(LocatC.SecondUndes); com3.Role = RoleC.Border;
                        _bComands.AddRange(new PalletCommand[] { com1, com3 });
                    }
                }
                return _bComands;
            }
        }

        List<LocatC> Place = new List<LocatC>();
        public RoleC Role;

        public PalletCommand() { }

        /// <summary>
        /// Private, so step lists are fixed here when the shared lists are built.
        /// </summary>
        void AddLocat(LocatC c) { Place.Add(c); }
        public List<LocatC> GetLocate { get { return Place; } }
    }
    enum LocatC {
        Under, Top, SecondUndes
    }
}
