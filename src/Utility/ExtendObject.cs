/*
 * Reflection helpers that move values between objects and data by public property name. GetValue
 * reads one property. The two ToInstance overloads build a new T from a DataRow or a
 * NameValueCollection, setting every public property from the key of the same name.
 * GetListFromDatatable applies the row version to each row, and the ToString overloads dump every
 * property as Name=Value lines. Html reads current field values through GetValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using System.Collections.Specialized;
using System.Reflection;

namespace Selnotec.Activity.Utility
{
    public static class ExtendObject
    {
        public static object GetValue(this object obj, string pName)
        {
            // Returns null both for a missing property and for a property holding null. obj must
            // not be null, since GetType is called on it.
            PropertyInfo pinfo = obj.GetType().GetProperty(pName);
            if (pinfo != null)
            {
                return pinfo.GetValue(obj, null);
            }
            return null;
        }
        /// <summary>
        /// 将DataRow转换成对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static T ToInstance<T>(this DataRow dr)
        {
            T instance = Activator.CreateInstance<T>();
            PropertyInfo[] array = typeof(T).GetProperties();

            for (int i = 0; i < array.Length; i++)
            {
                PropertyInfo pInfo = array[i];

                // Every public property of T needs a column of the same name, since the DataRow
                // indexer throws ArgumentException for a missing column.
                object value = dr[pInfo.Name];
                // DBNull and values whose text is empty both become null, so an empty string
                // column ends up null rather than "". Other values are converted to the Nullable
                // underlying type, such as an int column into int? Sex. Setting null on a plain
                // value-type property such as Mid stores 0, because reflection passes a zeroed
                // value for a null value-type argument.
                value = (value != System.DBNull.Value && !String.IsNullOrEmpty(value.ToString())) ? value : null;

                //============空值处理=====begin=============
                if (value != null)
                    pInfo.SetValue(instance, Convert.ChangeType(value, Nullable.GetUnderlyingType(pInfo.PropertyType) ?? pInfo.PropertyType), null);
                else
                    pInfo.SetValue(instance, null, null);
                //============空值处理=====end=============
            }

            return instance;
        }
        /// <summary>
        /// 从DataTable填充集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static IList<T> GetListFromDatatable<T>(this DataTable dt)
        {
            IList<T> list = new List<T>();

            // One instance per row in table order, and an empty table gives an empty list.
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(ToInstance<T>(dr));
            }
            return list;
        }
        /// <summary>
        /// 将表单名值对集合转换成对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="NVC"></param>
        /// <returns></returns>
        public static T ToInstance<T>(this NameValueCollection NVC)
        {
            T instance = Activator.CreateInstance<T>();
            PropertyInfo[] array = typeof(T).GetProperties();

            for (int i = 0; i < array.Length; i++)
            {
                PropertyInfo pInfo = array[i];

                // An absent or empty key sets null, or zero for a plain value type. A value that
                // fails conversion, such as "abc" for an int? field, is caught and also set to
                // null.
                string Value = NVC[pInfo.Name];
                if (String.IsNullOrEmpty(Value))
                    pInfo.SetValue(instance, null, null);
                else
                {
                    try
                    {
                        pInfo.SetValue(instance, Convert.ChangeType(Value, Nullable.GetUnderlyingType(pInfo.PropertyType) ?? pInfo.PropertyType), null);
                    }
                    catch   //这里的只用于性别为了统一成枚举类型
                    {
                        pInfo.SetValue(instance, null, null);
                    }
                }

            }

            return instance;
        }
        /// <summary>
        /// 输出对象内容
        /// </summary>
        /// <param name="Instance"></param>
        /// <param name="newline"></param>
        /// <returns></returns>
        public static string ToString(this object Instance, string newline)
        {
            // A null separator falls back to Environment.NewLine, and the first line names the
            // runtime type.
            newline = newline == null ? System.Environment.NewLine : newline;
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("类型：" + Instance.GetType().ToString() + newline);
            PropertyInfo pInfo;
            PropertyInfo[] array = Instance.GetType().GetProperties();
            for (int i = 0; i < array.Length; i++)
            {
                pInfo = array[i];
                object pValue = pInfo.GetValue(Instance, null);
                strBuilder.Append(pInfo.Name + "=" + (pValue == null ? "" : pValue.ToString()) + newline);
            }
            return strBuilder.ToString();
        }
        /// <summary>
        /// 输出对象内容
        /// </summary>
        /// <param name="Instance"></param>
        /// <param name="newline"></param>
        /// <returns></returns>
        public static string ToString(this object Instance)
        {
            // object has no ToString(string), so this call binds to the extension above.
            return Instance.ToString(System.Environment.NewLine);
        }
    }
}
