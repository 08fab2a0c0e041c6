/*
 * Pairs an Ip string with a UseCustom flag in a ParameterBase. Both are assigned only in the
 * constructor, since their setters are private.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Remote
{
    #region Public Class - ControllerConnectionInformationParameter
    public class ControllerConnectionInformationParameter : ParameterBase
    {
        /// <summary>
        /// Passed through unchanged with no format check, so null or any other text reaches whoever
        /// reads Ip.
        /// </summary>
        private string _Ip = null;
        private bool _UseCustom = false;

        public ControllerConnectionInformationParameter(string ip, bool useCustom)
        {
            Ip = ip;
            UseCustom = useCustom;
        }

        public string Ip
        {
            get { return _Ip; }
            private set { _Ip = value; }
        }

        public bool UseCustom
        {
            get { return _UseCustom; }
            private set { _UseCustom = value; }
        }
    }
    #endregion
}
