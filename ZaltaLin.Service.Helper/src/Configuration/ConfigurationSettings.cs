using System;
using System.Configuration;
using System.Reflection;
using System.ComponentModel;
using DorroLor.Service.Helper.Configuration;

namespace ZaltaLin.Service.Helper.Configuration
{
    /// <inheritdoc cref="IConfigurationSettings" />
    public class ConfigurationSettings : IConfigurationSettings
    {
        /// <summary>
        /// Get setting value for the specified key in the AppSetting section of
        /// the configuration file or return a default value
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public string GetValue(string key, string defaultValue = "")
        {
            // A malformed config file surfaces as ConfigurationErrorsException. It is caught so
            // that callers get the default instead of an exception.
            try
            {
                string setting = ConfigurationManager.AppSettings[key];

                // A missing key gives the default, but a key present with an empty value returns
                // "" rather than the default.
                return setting ?? defaultValue;
            }
            catch (ConfigurationErrorsException)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Get setting value for the specified key in the AppSetting section of
        /// the configuration file or return a default value
        /// </summary>
        /// <typeparam name="T">The type conversion.</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public T GetValue<T>(string key, T defaultValue = default(T))
        {
            try
            {
                string value = ConfigurationManager.AppSettings[key];

                // Unlike the string overload, empty or whitespace values also fall back to the
                // default.
                if (string.IsNullOrWhiteSpace(value))
                {
                    return defaultValue;
                }
               

                // A type with no string converter returns false and falls through to the default.
                // A failed conversion returns true with an error set, and that also gives the
                // default.
                if (TryConvertValue(typeof(T), value, out var returnValue, out Exception error))
                {
                    if (error != null)
                    {
                        return defaultValue;
                    }

                    return (T)returnValue;
                }
            }
            catch (ConfigurationErrorsException)
            {
            }

            return defaultValue;
        }

        private static bool TryConvertValue(Type type, string value, out object result, out Exception error)
        {
            error = null;
            result = null;

            if (type == typeof(object))
            {
                result = value;

                return true;
            }

            // For Nullable<T>, conversion uses T's converter. For example, "5" read as int?
            // becomes 5.
            if (type.GetTypeInfo().IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                // Callers above never pass an empty value, so in practice this only applies to
                // other callers; the result stays null.
                if (string.IsNullOrEmpty(value))
                {
                    return true;
                }

                return TryConvertValue(Nullable.GetUnderlyingType(type), value, out result, out error);
            }

            TypeConverter converter = TypeDescriptor.GetConverter(type);

            if (!converter.CanConvertFrom(typeof(string)))
            {
                return false;
            }

            try
            {
                // The invariant culture means "1.5" parses the same on any machine locale.
                result = converter.ConvertFromInvariantString(value);
            }
            catch (Exception exc)
            {
                error = new InvalidOperationException("Failed to bind " + value + " to " + type.Name + ".", exc);
            }

            return true;
        }
    }
}
