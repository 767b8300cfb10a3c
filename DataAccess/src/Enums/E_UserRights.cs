/*
 * Two user right levels, 0 and 1, with a custom TypeConverter.
 */
using System.ComponentModel;

namespace DataAccess.Enums {
  [TypeConverter(typeof(E_UserRightsTypeConverter))]
  public enum E_UserRights {
    User = 0,
    Admin = 1,
  }
}
