/*
 * Maps a category and field pair to a display title read from a CSV file. The file path is fixed
 * at construction and defaults to bin\USER_TITLE.csv under an install folder read from the
 * registry. The file is parsed on the first GetTitle call and cached for the life of the instance.
 * Each row gives a category name, a field name and a title, and the title passes through the
 * overridable MakeCustomizedTitle. When the category or the field is absent, the caller's
 * defaultTitle or the static name 備考N is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using ZalriTra.KzdLib.CSV;

namespace ZalriTra.KzdLib
{
    //  FTW:フリー変数カテゴリ
    //  FTA:新フリー変数カテゴリ
    public enum Category
    {
        //  新フリー変数カテゴリ
        FTA_W = 0,

        //  FreeTxV1カテゴリ
        FTW_1 = 1,

        //  FreeTxV2カテゴリ
        FTW_2 = 2,

        //  FreeTxV3カテゴリ
        FTW_3 = 3,

        //  FreeTxV4カテゴリ
        FTW_4 = 4,

        //  FreeTxV5カテゴリ
        FTW_5 = 5,

        //  文字テーブルカテゴリ
        BLTEXT_W = 6,

        //  共通新フリー変数カテゴリ
        FTA_MS = 7,

        //  共通文字テーブルカテゴリ
        BLTEXT_MS = 8,
    }

    //  備考1～備考10のフィールド
    public enum Field
    {
        //  備考1
        NOTE1 = 0,

        //  備考2
        NOTE2 = 1,

        //  備考3
        NOTE3 = 2,

        //  備考4
        NOTE4 = 3,

        //  備考5
        NOTE5 = 4,

        //  備考6
        NOTE6 = 5,

        //  備考7
        NOTE7 = 6,

        //  備考8
        NOTE8 = 7,

        //  備考9
        NOTE9 = 8,

        //  備考10
        NOTE10 = 9,
    }


    public class UserTitle
    {
        private static readonly string USER_TITLE_FILE_NAME = "bin\\USER_TITLE.csv";
        /// <summary>
        /// Fallback names 備考1 to 備考10, one for each defined Field value, shared by all instances.
        /// </summary>
        private static Dictionary<Field, string> DefaultTitle = MakeDefaultTitle();

        /// <summary>
        /// A cache from category to field to title. It stays null until the first lookup triggers
        /// LoadDictionary.
        /// </summary>
        private Dictionary<Category, Dictionary<Field, string>> dict;

        //  ユーザータイトルファイルの絶対パス名
        public string UserTitlePath { get; }

        //  userTitlePath:  ユーザータイトルファイルのパス名。デフォルトは工程図のインストールフォルダ配下のbin
        //  コンストラクタ
        public UserTitle(string userTitlePath = null)
        {
            // The default path reads the registry here, once per instance, even if no title is
            // ever requested.
            UserTitlePath = userTitlePath ?? GetUserTitlePath();
        }

        //  field    : Fieldのどれか
        //  category : Categoryのどれか
        //  category     : デフォルトであれば、FTA_W
        //  defaultTitle : 変換しない場合に返却する名称。デフォルトであれば、null
        //  ユーザータイトルの取得
        public string GetTitle(Field field, Category category = Category.FTA_W, string defaultTitle = null)
        {
            Dictionary<Field, string> dict = GetCategoryDictionary(category);
            if (dict == null)
            {
                //  指定したカテゴリがない
                return defaultTitle ?? DefaultTitle[field];
            }

            return GetFieldValue(dict, field, defaultTitle);
        }

        //  指定したフィールドの値を取得する
        protected virtual string GetFieldValue(Dictionary<Field, string> dict, Field field, string defaultTitle)
        {
            if (dict.TryGetValue(field, out string userTitle))
            {
                return userTitle;
            }

            return defaultTitle ?? DefaultTitle[field];
        }

        //  指定したカテゴリのディクショナリを取得する
        private Dictionary<Field, string> GetCategoryDictionary(Category category)
        {
            if (GetDictionary().TryGetValue(category, out Dictionary<Field, string> dict))
            {
                return dict;
            }

            return null;

        }

        //  辞書の取得
        private Dictionary<Category, Dictionary<Field, string>> GetDictionary()
        {
            if (dict == null)
            {
                // The file is loaded at most once, because even a load that fails partway caches a
                // non-null dictionary and the file is not read again.
                dict = LoadDictionary();
            }

            return dict;
        }

        //  内部データ構造のロード
        private Dictionary<Category, Dictionary<Field, string>> LoadDictionary()
        {
            Dictionary<Category, Dictionary<Field, string>> dict = new Dictionary<Category, Dictionary<Field, string>>();
            try
            {
                SimpleCsvReader reader = new SimpleCsvReader();
                // Each row needs at least three columns. For example, "FTW_2,NOTE4,Weight" maps
                // category FTW_2 and field NOTE4 to Weight, with both names parsed
                // case-sensitively by Enum.Parse.
                foreach (string[] item in reader.ReadFile(UserTitlePath))
                {
                    Category category = (Category)Enum.Parse(typeof(Category), item[0]);
                    Field field = (Field)Enum.Parse(typeof(Field), item[1]);
                    if (dict.ContainsKey(category) == false)
                    {
                        dict[category] = new Dictionary<Field, string>();
                    }

                    string customizedTitle = MakeCustomizedTitle(field, item[2]);
                    // Add throws on a duplicate category and field pair, and the empty catch then
                    // stops reading, keeping only the earlier rows.
                    dict[category].Add(field, customizedTitle);
                }
            }
            catch
            {
            }

            // A missing file, an unknown enum name or a row with too few columns ends loading
            // silently, and the rows read before it stay in the result.
            return dict;
        }

        //  カスタマイズした名前に変換
        protected virtual string MakeCustomizedTitle(Field field, string rawTitle)
        {
            return rawTitle;
        }

        //  デフォルトユーザータイトルパスの取得
        private string GetUserTitlePath()
        {
            // If the key or the DIR_HOME value is absent, Path.Combine leaves the file name
            // relative, so it resolves against the current directory.
            return Path.Combine(KouteizuHome() ?? "", USER_TITLE_FILE_NAME);
        }

        //  工程図のインストールフォルダを探す
        private string KouteizuHome()
        {
            // Registry32 selects the 32-bit view, which on 64-bit Windows is the WOW6432Node
            // branch.
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                using (RegistryKey subKey = baseKey.OpenSubKey("Software\\ZalriTra\\Kouteizu"))
                {
                    // Returns null when the subkey is missing and an empty string when the
                    // DIR_HOME value is missing.
                    return subKey?.GetValue("DIR_HOME", "")?.ToString();
                }
            }
        }

        //  名前を工程図のデフォルトにして返却する
        private static Dictionary<Field, string> MakeDefaultTitle()
        {
            string title = "備考";
            return new Dictionary<Field, string>
            {
                { Field.NOTE1, title + "1" },
                { Field.NOTE2, title + "2" },
                { Field.NOTE3, title + "3" },
                { Field.NOTE4, title + "4" },
                { Field.NOTE5, title + "5" },
                { Field.NOTE6, title + "6" },
                { Field.NOTE7, title + "7" },
                { Field.NOTE8, title + "8" },
                { Field.NOTE9, title + "9" },
                { Field.NOTE10, title + "10" }
            };
        }

    }

}
