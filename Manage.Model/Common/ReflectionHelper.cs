using System;

namespace Manage.Common
{
    /// <summary>
    /// 反射帮助类
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// Creates an instance of the type fullName from the assembly assemblyName, for example
        /// ("Manage.Model.Models.Accessuser", "Manage.Model"). An unknown type throws.
        /// </summary>
        public static T CreateInstance<T>(string fullName, string assemblyName)
        {
            Type type = Type.GetType(fullName + "," + assemblyName, true);
            return (T)Activator.CreateInstance(type, true);
        }
    }
}
