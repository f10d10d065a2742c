/*
 * Checks a user's credentials against a directory server. The factory turns a type name into a
 * ThirdCertification subclass by reflection, and callers then call AuthLogin on the result; the
 * base version refuses every login.
 */
using System.DirectoryServices;
using System.Reflection;
using System.Runtime.InteropServices;
using System;

namespace ThirdCertification {
   public class ThirdCertification {
      public virtual bool AuthLogin(string srvr, string usr, string pwd)
      {
         return false;
      }
   }

   class ADCertification : ThirdCertification {
      public override bool AuthLogin(string srvr, string usr, string pwd)
      {
         bool authenticated = false;
         using (DirectoryEntry entry =
        new DirectoryEntry(srvr, usr, pwd, AuthenticationTypes.Secure))
         {
            // Reading NativeObject forces the bind; a refused bind throws COMException and
            // authenticated stays false.
            try
            {
               object obj = entry.NativeObject;
               authenticated = true;
            }
            catch (COMException)
            {
               authenticated = false;
            }
         }
         // Only a bind error surfaced as COMException is caught; other exceptions propagate.
         return authenticated;
      }
   }
   public class ThirdCertificationFactory {
           public static ThirdCertification createThirdCertification(string type) {
              // For example, type "AD" gives "ThirdCertification.ADCertification"; the lookup is
              // case-sensitive.
              string className = "ThirdCertification." + type + "Certification";
              Assembly assembly = Assembly.GetExecutingAssembly();
              // CreateInstance returns null for an unknown name, so the factory then returns null.
              Object obj= assembly.CreateInstance(className);
              return (ThirdCertification)obj;
           }
   }
}
