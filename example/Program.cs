/*
 * Reads an optional CSV path and category name from the command line and builds both title lookups
 * from the same path. It then prints the resolved path, followed by one tab-separated line for
 * each Field value that compares the two lookups' titles for that category.
 */
using System;

namespace ZalriTra.KzdLib.Example
{
    //  ユーザータイトルの使用例
    public static class Program
    {
        //  args[0] : USER_TITLE.csvのパス名。省略時はインストールフォルダ配下のbin
        //  args[1] : カテゴリ名。省略時はFTA_W
        //  NOTE1～NOTE10のユーザータイトルを表示する
        public static void Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : null;
            // Enum.Parse is case-sensitive and throws ArgumentException if args[1] does not name a
            // Category member.
            Category category = args.Length > 1 ? (Category)Enum.Parse(typeof(Category), args[1]) : Category.FTA_W;
            UserTitle userTitle = new UserTitle(path);
            CompatibleUserTitle compatibleUserTitle = new CompatibleUserTitle(path);

            Console.WriteLine(userTitle.UserTitlePath);
            foreach (Field field in Enum.GetValues(typeof(Field)))
            {
                Console.WriteLine("{0}\t{1}\t{2}", field, userTitle.GetTitle(field, category), compatibleUserTitle.GetTitle(field, category));
            }
        }
    }

}
