/*
 * Turns the shared validation bypass on when created and off when disposed, so wrapping work in a
 * using block skips every validator check for that block.
 */
using ElvoTor.DataModel.Validators.Base;
using System;

namespace ElvoTor.DataModel.Validators.Utils
{
    public class ValidationsIgnorer : IDisposable
    {
        #region Constructors

        public ValidationsIgnorer()
        {
            BaseEntityValidator.IgnoreValidations = true;
        }

        #endregion

        #region IDisposable Methods

        public void Dispose()
        {
            BaseEntityValidator.IgnoreValidations = false;
        }

        #endregion

    }
}
