/*
 * Builds HTML form controls as strings: text inputs, radio groups and textareas. Each kind has one
 * full overload that the shorter ones call with the id reused as the name. The object overloads
 * read a named property through GetValue and use the property name as id and name. These are the
 * same names ToInstance reads from a NameValueCollection.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;

namespace Selnotec.Activity.Utility
{
    public static class Html
    {
        /// <summary>
        /// Each attribute is written only when its argument is non-empty, so an empty Value leaves
        /// out the value attribute. The value is HTML-encoded before it is quoted.
        /// </summary>
        public static string InputText(string Id, string Name, string Class, string Value)
        {
            string Base = "<input type=\"text\" ";

            if (!String.IsNullOrEmpty(Id))
                Base += "id=\"" + Id + "\" ";
            if (!String.IsNullOrEmpty(Name))
                Base += "name=\"" + Name + "\" ";
            if (!String.IsNullOrEmpty(Class))
                Base += "class=\"" + Class + "\" ";
            if (!String.IsNullOrEmpty(Value))
                Base += "value=\"" + HttpUtility.HtmlEncode(Value) + "\" ";
            Base += "/>";
            return Base;
        }

        /// <summary>
        /// name与ID相同
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="Class"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static string InputText(string Id, string Class, string Value)
        {
            return InputText(Id, Id, Class, Value);
        }
        /// <summary>
        /// name与ID相同
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="Class"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static string InputText(string Id, string Class)
        {
            return InputText(Id, Id, Class, "");
        }
        public static string InputText(object obj, string pName, string Class)
        {
            // A property that is missing or null produces an empty field.
            object value = obj.GetValue(pName);
            return InputText(pName, Class, value == null ? "" : value.ToString());
        }
        public static string InputText(object obj, string pName)
        {
            object value = obj.GetValue(pName);
            return InputText(pName, "", value == null ? "" : value.ToString());
        }

        /// <summary>
        /// Emits one radio per key of Ht, in the table's insertion order, all sharing the same id
        /// and name. Each radio is followed by its label between full-width spaces.
        /// </summary>
        public static string InputRadio(string Id, string Name, string Class, string CurValue, NoSortHashTable Ht)
        {
            string Base = "<input type=\"radio\" ";
            string end = "/>";
            StringBuilder Sb = new StringBuilder();
            foreach (string key in Ht.Keys)
            {
                string tmp = "";
                if (!String.IsNullOrEmpty(Id))
                    tmp += "id=\"" + Id + "\" ";
                if (!String.IsNullOrEmpty(Name))
                    tmp += "name=\"" + Name + "\" ";
                if (!String.IsNullOrEmpty(Class))
                    tmp += "class=\"" + Class + "\" ";
                // Keys and CurValue are compared as strings. With BBSource and CurValue "3", only
                // the third radio is checked, and an empty CurValue checks none.
                if (CurValue == key)
                    tmp += "checked=\"checked\" ";
                tmp += "value=\"" + key + "\" ";
                Sb.Append(Base + tmp + end + "　" + Ht[key] + "　");
            }
            return Sb.ToString();
        }
        public static string InputRadio(string Id, string Class, string CurValue, NoSortHashTable Ht)
        {
            return InputRadio(Id, Id, Class, CurValue, Ht);
        }
        public static string InputRadio(string Id, string Class, NoSortHashTable Ht)
        {
            return InputRadio(Id, Id, Class, "", Ht);
        }

        public static string InputRadio(object obj, string pName, string Class, NoSortHashTable Ht)
        {
            // The property value is turned into text, so an int? Source of 3 becomes "3" and
            // matches the string key. A null value checks nothing.
            object value = obj.GetValue(pName);
            return InputRadio(pName, Class, value == null ? "" : value.ToString(), Ht);
        }
        public static string InputRadio(object obj, string pName, NoSortHashTable Ht)
        {
            object value = obj.GetValue(pName);
            return InputRadio(pName, "", value == null ? "" : value.ToString(), Ht);
        }

        public static string TextArea(string Id, string Name, string Class, string Value)
        {
            string Base = "<textarea ";

            if (!String.IsNullOrEmpty(Id))
                Base += "id=\"" + Id + "\" ";
            if (!String.IsNullOrEmpty(Name))
                Base += "name=\"" + Name + "\" ";
            if (!String.IsNullOrEmpty(Class))
                Base += "class=\"" + Class + "\" ";
            // The content is always written and HTML-encoded, and a null or empty value gives an
            // empty textarea.
            Base += ">" + HttpUtility.HtmlEncode(Value) + "</textarea>";
            return Base;
        }

        public static string TextArea(string Id, string Class, string Value)
        {
            return TextArea(Id, Id, Class, Value);
        }
        public static string TextArea(string Id, string Class)
        {
            return TextArea(Id, Id, Class, "");
        }
        public static string TextArea(object obj, string pName, string Class)
        {
            object value = obj.GetValue(pName);
            return TextArea(pName, Class, value == null ? "" : value.ToString());
        }
        public static string TextArea(object obj, string pName)
        {
            object value = obj.GetValue(pName);
            return TextArea(pName, "", value == null ? "" : value.ToString());
        }


    }
}
