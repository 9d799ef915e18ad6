using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace DotNet
{
    /// <summary>
    /// Static helpers for a web application: lenient conversion of arbitrary objects to strings and
    /// numbers, string scrubbing and LIKE-pattern building, hashing, DES encryption to hex, and
    /// filling or reading ASP.NET list controls.
    /// </summary>
    public class Lib
    {

        /// <summary>
        /// A null argument makes ToString throw, and the catch turns that into an empty string; the
        /// numeric getters below rely on this.
        /// </summary>
        public static string GetString(object o)
        {
            try
            {
                return o.ToString();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// TryParse sets r to 0 when parsing fails, so null, "" and "abc" all yield 0, and "12.5"
        /// also yields 0 because it is not an integer.
        /// </summary>
        public static int GetInt(object o)
        {
            int r = 0;
            int.TryParse(GetString(o), out r);
            return r;
        }

        public static float GetFloat(object o)
        {
            float r = 0;
            float.TryParse(GetString(o), out r);
            return r;
        }

        public static decimal GetDecimal(object o)
        {
            decimal r = 0;
            decimal.TryParse(GetString(o), out r);
            return r;
        }

        public static double GetDouble(object o)
        {
            double r = 0;
            double.TryParse(GetString(o), out r);
            return r;
        }

        /// <summary>
        /// Null or empty input returns the current time, but a non-empty string that fails to parse
        /// returns DateTime.MinValue, because TryParse overwrites r with its default on failure.
        /// </summary>
        public static DateTime GetDateTime(object o)
        {
            DateTime r = DateTime.Now;
            string s = GetString(o);
            if (!string.IsNullOrEmpty(s))
            {
                DateTime.TryParse(s, out r);
            }
            return r;

        }

        /// <summary>
        /// The replacements are case-sensitive and run in order: "--" and single quotes are
        /// removed, then a space after delete, update or select is dropped. For example, "select *
        /// from t" becomes "select* from t".
        /// </summary>
        public static string FilterSql(string s)
        {
            return s.Replace("--", "")
                .Replace("'", "")
                .Replace("delete ", "delete")
                .Replace("update ", "update")
                .Replace("select ", "select");
        }

        /// <summary>
        /// Hashes the lowercase SHA1 hex string again with MD5, so the result is 32 lowercase hex
        /// characters.
        /// </summary>
        public static string Sha1Md5(string s)
        {
            return Md5(Sha1(s));

        }


        public static string Md5(string s)
        {
            return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(s, "md5").ToLower();
        }

        public static string Sha1(string s)
        {
            return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(s, "sha1").ToLower();

        }

        /// <summary>
        /// Uses the encrypt_key appSettings value as the key; Decrypt(string) reads the same
        /// setting, so both must see the same configuration.
        /// </summary>
        public static string Encrypt(string Text)
        {
            return Encrypt(Text, System.Configuration.ConfigurationManager.AppSettings["encrypt_key"]);
        }
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="Text">要加密的字符串</param>
        public static string Encrypt(string Text, string sKey)
        {

            // Key and IV are both the ASCII bytes of the first 8 characters of the uppercase MD5
            // hex of sKey, which gives the 8 bytes DES needs.
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            // Encoding.Default depends on the machine's code page, and Decrypt decodes with the
            // same encoding, so round trips only match when both sides use the same one.
            byte[] inputByteArray = Encoding.Default.GetBytes(Text);
            des.Key = ASCIIEncoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            des.IV = ASCIIEncoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // Writes the final padded block. With the default PKCS7 padding, a 5-byte input
            // becomes one 8-byte block and 16 hex characters.
            cs.FlushFinalBlock();
            StringBuilder ret = new StringBuilder();
            foreach (byte b in ms.ToArray())
            {
                ret.AppendFormat("{0:X2}", b);
            }
            return ret.ToString();

        }
        public static string Decrypt(string Text)
        {
            return Decrypt(Text, System.Configuration.ConfigurationManager.AppSettings["encrypt_key"]);
        }
        /// <summary>
        /// Expects the uppercase or lowercase hex produced by Encrypt. With an odd length, the last
        /// character is ignored because len rounds down.
        /// </summary>
        public static string Decrypt(string Text, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            int len;
            len = Text.Length / 2;
            byte[] inputByteArray = new byte[len];
            int x, i;
            for (x = 0; x < len; x++)
            {
                i = Convert.ToInt32(Text.Substring(x * 2, 2), 16);
                inputByteArray[x] = (byte)i;
            }
            des.Key = ASCIIEncoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            des.IV = ASCIIEncoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();

            return Encoding.Default.GetString(ms.ToArray());
        }


        /// <summary>
        /// Joins the values of the selected items in list order. If nothing is selected, the result
        /// is "".
        /// </summary>
        public static string GetValues(System.Web.UI.WebControls.ListControl list, string split)
        {
            string ids = "";
            foreach (System.Web.UI.WebControls.ListItem item in list.Items)
            {
                if (item.Selected)
                {
                    if (ids.Length > 0)
                    {
                        ids += split;
                    }
                    ids += item.Value;
                }
            }
            return ids;
        }
        public static string GetValues(System.Web.UI.WebControls.ListControl list)
        {
            return GetValues(list, ",");
        }

        /// <summary>
        /// Only sets items to selected and never clears existing selections. Each value selects the
        /// first item whose Value matches exactly, and an empty values string changes nothing.
        /// </summary>
        public static void SetValues(System.Web.UI.WebControls.CheckBoxList list, string values, char split)
        {
            if (values.Length > 0)
            {
                string[] arr = values.Split(split);
                for (int i = 0; i < arr.Length; i++)
                {
                    foreach (System.Web.UI.WebControls.ListItem item in list.Items)
                    {
                        if (item.Value == arr[i])
                        {
                            item.Selected = true;
                            break;
                        }
                    }
                }
            }
        }
        public static void setValues(System.Web.UI.WebControls.CheckBoxList list, string values)
        {
            SetValues(list, values, ',');
        }


        public static void SetDataSource(System.Web.UI.WebControls.ListControl list, DataTable dt, string valueField, string textField)
        {
            list.DataSource = dt;
            list.DataTextField = textField;
            list.DataValueField = valueField;
            list.DataBind();
        }
        public static void setDataSource(System.Web.UI.WebControls.ListControl list, DataTable dt)
        {
            SetDataSource(list, dt, "id", "name");
        }



        /// <summary>
        /// Setting RowFilter on dt.DefaultView leaves that filter on the table's shared default
        /// view after the call; ToTable binds a copy that holds only the matching rows.
        /// </summary>
        public static void SetDataSource(System.Web.UI.WebControls.ListControl list, DataTable dt, string rowFilter, string valueField, string textField)
        {
            DataView dv = dt.DefaultView;
            dv.RowFilter = rowFilter;
            SetDataSource(list, dv.ToTable(), valueField, textField);
        }

        public static void SetDataSource(System.Web.UI.WebControls.ListControl list, DataTable dt, string rowFilter)
        {
            SetDataSource(list, dt, rowFilter, "id", "name");
        }





        public static void SetDataSource(System.Web.UI.WebControls.ListControl list, ArrayList alist, string valueField, string textField)
        {
            list.DataSource = alist;
            list.DataTextField = textField;
            list.DataValueField = valueField;
            list.DataBind();
        }
        public static void setDataSource(System.Web.UI.WebControls.ListControl list, ArrayList alist)
        {
            SetDataSource(list, alist, "id", "name");
        }




        /// <summary>
        /// The RowFilter assignment stays on the caller's DataView.
        /// </summary>
        public static void SetDataSource(System.Web.UI.WebControls.ListControl list, DataView dv, string rowFilter, string valueField, string textField)
        {
            dv.RowFilter = rowFilter;
            SetDataSource(list, dv.ToTable(), valueField, textField);
        }
        public static void SetDataSource(System.Web.UI.WebControls.ListControl list, DataView dv, string rowFilter)
        {
            SetDataSource(list, dv, rowFilter, "id", "name");
        }




        /// <summary>
        /// 添加全文查询通配符
        /// </summary>
        public static string AddSplit(string keyword)
        {
            if (keyword.Length > 0)
            {
                keyword = Regex.Replace(keyword.Replace("'", "").Replace("'", ""), @"\w", "%$0");
                return "'" + keyword + "%'";
            }
            return "";
        }

        /// <summary>
        /// Removes single quotes and wraps the keyword as a quoted contains-pattern. For example,
        /// "abc" becomes "'%abc%'". Empty input returns "".
        /// </summary>
        public static string AddBeginEnd(string keyword)
        {
            if (keyword.Length > 0)
            {
                return string.Concat("'%", keyword.Replace("'", "").Replace("'", ""), "%'");
            }
            return "";
        }


        #region Base64
        /// <summary>
        /// Uses Encoding.Default on both sides so that FromBase64 reverses this under the same code
        /// page.
        /// </summary>
        public static string ToBase64(string s)
        {
            return Convert.ToBase64String(Encoding.Default.GetBytes(s));
        }

        public static string FromBase64(string s)
        {
            return Encoding.Default.GetString(Convert.FromBase64String(s));

        }
        #endregion

    }

}
