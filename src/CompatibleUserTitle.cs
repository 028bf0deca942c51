/*
 * Prefixes each loaded title with its one-based field number, and for a field missing from a
 * loaded category returns just that prefix, ignoring defaultTitle.
 */
using System.Collections.Generic;

namespace ZalriTra.KzdLib
{
    //  ver1.3.0の互換を持たせたユーザータイトル
    public class CompatibleUserTitle : UserTitle
    {
        public CompatibleUserTitle(string userTitlePath = null) : base(userTitlePath)
        {
        }

        //  指定したフィールドの値を取得する
        protected override string GetFieldValue(Dictionary<Field, string> dict, Field field, string defaultTitle)
        {
            if (dict.TryGetValue(field, out string userTitle))
            {
                return userTitle;
            }

            return MakeCustomizedTitle(field, "");
        }

        //  カスタマイズした名前に変換
        protected override string MakeCustomizedTitle(Field field, string rawTitle)
        {
            // NOTE3 has the value 2, so the raw text "X" becomes "3.X" and an empty text becomes
            // "3.".
            return string.Format("{0}.{1}", (int)field + 1, rawTitle);
        }
    }

}
