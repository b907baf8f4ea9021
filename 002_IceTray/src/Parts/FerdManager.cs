/*
 * Holds an InConter and two PrimeFarder references supplied by SetParam; SetFerder replaces only
 * the first PrimeFarder and leaves the other two as they were.
 */
namespace IceTray.Parts {
    class FerdManager {
        PrimeFarder FerdX;
        PrimeFarder FerdY;
        InConter Cont;

        public FerdManager() { }

        public void SetParam(InConter cont, PrimeFarder p1, PrimeFarder p2) {
            Cont = cont;
            FerdX = p1;
            FerdY = p2;
        }
        public void SetFerder(PrimeFarder p1) {
            FerdX = p1;
        }

        void GetRatio() {
            Cont.GetIncont();
        }
    }
}
