using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.CKeys
{
    /// <summary>
    /// Displays the name of the user a C-Key is assigned to, from the user ID. An ID of 0, an
    /// unknown user or other input shows as an empty string.
    /// </summary>
    public class UserAssignedToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is int idUser) || idUser == 0)
            {
                return "";
            }
            User user = ServiceLocator.Current.GetService<IUsersService>().GetUserByID(ProgramContext.Current.System.CurrentSystem.ID, idUser);
            return user == null ? "" : user.Name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
