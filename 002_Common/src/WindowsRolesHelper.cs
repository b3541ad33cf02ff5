/*
 * Reports whether the current Windows identity is in the built-in Administrators role.
 */
using System.Security.Principal;

namespace Common
{
   public class WindowsRolesHelper
   {
      public static bool IsAdministrator()
      {
         return new WindowsPrincipal(WindowsIdentity.GetCurrent())
            .IsInRole(WindowsBuiltInRole.Administrator);
      }
   }
}
