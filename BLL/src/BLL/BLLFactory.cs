/*
 * Creates the BLL implementation by reflection, instantiating the type named in typeName from this
 * same assembly.
 */
using System.Reflection;

namespace BLL
{
    public class BLLFactory
    {
        public static BLL createBLL() 
        {
            string typeName = "BLL.RTXBLL";
            Assembly assembly = Assembly.GetExecutingAssembly();
            // CreateInstance returns null when this assembly has no such type, so createBLL then
            // returns null.
            object obj = assembly.CreateInstance(typeName);
            return (BLL)obj;
        }
    }
}
