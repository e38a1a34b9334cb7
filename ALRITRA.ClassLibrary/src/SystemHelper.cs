/*
 * Provides static utilities that read a pinned object's address as hex text, fetch configuration
 * values with a fallback, and convert an object to a requested runtime type. The configuration
 * getters rely on the To_String extension, so a missing key or name yields the supplied default
 * instead of null. ConvertObject tries a fixed sequence of strategies: it returns the value
 * unchanged, parses enums, uses IConvertible, then a TypeConverter, and finally copies properties
 * one by one into a new instance, recursing for each copied property.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Configuration;

namespace ALRITRA.ClassLibrary
{
    /// <summary>
    /// 系统帮助静态类
    /// </summary>
    public sealed class SystemHelper
    {
        /// <summary>
        /// 获取某个对象在内存中的地址
        /// </summary>
        /// <param name="obj">要获取地址的对象</param>
        public static string GetMomory(object obj)
        {
            // The handle is pinned so the address stays fixed while it is read, and is freed
            // before returning. Alloc with Pinned throws for
            // objects that are not blittable, such as most class instances.
            GCHandle handle = GCHandle.Alloc(obj, GCHandleType.Pinned);
            try
            {
                // AddrOfPinnedObject gives the start of the pinned data. Formatting with "X"
                // yields uppercase hex without leading zeros, so an address of 6700 becomes
                // "0x1A2C".
                IntPtr intPtr = handle.AddrOfPinnedObject();
                string address = "0x" + intPtr.ToString("X");
                return address;
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// 获取AppSettings设置的数据
        /// </summary>
        /// <param name="key">键名</param>
        /// <param name="defaultValue">默认值</param>
        public static string GetAppSettings(string key, string defaultValue = "")
        {
            // The indexer returns null for a missing key, which To_String turns into defaultValue;
            // a key present with an empty value stays empty.
            return ConfigurationManager.AppSettings[key].To_String(defaultValue);
        }

        /// <summary>
        /// 获取ConnectionStrings设置的数据
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="defaultValue">默认值</param>
        public static string GetConnectionStrings(string name, string defaultValue = "")
        {
            // Indexing a missing name gives null and so defaultValue; otherwise the entry object
            // is turned into text by its own ToString.
            return ConfigurationManager.ConnectionStrings[name].To_String(defaultValue);
        }

        /// <summary>
        /// 将对象转换为指定类型
        /// </summary>
        /// <param name="obj">要转换的对象</param>
        /// <param name="type">绑定的类型</param>
        public static object ConvertObject(object obj, Type type)
        {
            if (type == null)
            {
                return obj;
            }
            if (obj == null)
            {
                // For a null value, value types get their default, so int gives 0. Nullable types
                // are value types too, and creating one yields null.
                if (type.IsValueType)
                {
                    return Activator.CreateInstance(type);
                }
                return null;
            }
            Type underlyingType = Nullable.GetUnderlyingType(type);
            Type conversionType = underlyingType ?? type;
            if (type.IsAssignableFrom(obj.GetType()))
            {
                return obj;
            }
            if (conversionType.IsEnum)
            {
                if (underlyingType != null && string.IsNullOrEmpty(obj.ToString()))
                {
                    return null;
                }
                return Enum.Parse(conversionType, obj.ToString());
            }
            if (typeof(IConvertible).IsAssignableFrom(conversionType))
            {
                try
                {
                    return Convert.ChangeType(obj, conversionType, null);
                }
                catch
                {
                    // A failed conversion such as "abc" to int gives 0, while the same text to
                    // int? gives null.
                    return underlyingType == null ? Activator.CreateInstance(type) : null;
                }
            }
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (converter.CanConvertFrom(obj.GetType()))
            {
                return converter.ConvertFrom(obj);
            }
            ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);
            if (ctor != null)
            {
                object instance = ctor.Invoke(null);
                PropertyInfo[] propertys = type.GetProperties();
                Type listType = obj.GetType();
                foreach (PropertyInfo property in propertys)
                {
                    PropertyInfo info = listType.GetProperty(property.Name);
                    if (property.CanWrite && info != null && info.CanRead)
                    {
                        // Each property value is converted recursively to the target property's
                        // type, so nested objects are copied the same way.
                        property.SetValue(instance, ConvertObject(info.GetValue(obj, null), property.PropertyType), null);
                    }
                }
                return instance;
            }
            return obj;
        }
    }
}
