/*
 * Passes one Cylinder in a ParameterBase. The setter is private, so the reference can't be
 * reassigned once the constructor has run. A null argument leaves it null.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Jobs
{
    #region CylinderToReprogramParameter
    public class CylinderToReprogramParameter : ParameterBase
    {
        private Cylinder _Cylinder = null;

        public CylinderToReprogramParameter(Cylinder cylinder)
        {
            Cylinder = cylinder;
        }

        public Cylinder Cylinder
        {
            get { return _Cylinder; }
            private set { _Cylinder = value; }
        }
    }
    #endregion
}
