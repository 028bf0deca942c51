/*
 * Checks what UserTitle and CompatibleUserTitle return for USER_TITLE.csv rows written into a
 * random temp folder. xUnit creates a new instance for each test, so each test gets its own
 * folder, and Dispose deletes it recursively. The tests fix the fallback order: a matching row
 * wins; otherwise a supplied default is used; otherwise a built-in name such as 備考2 is used. The
 * last test writes a key under HKLM in the 32-bit view and removes it in a finally block.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace ZalriTra.KzdLib.Tests
{
    //  一時フォルダにUSER_TITLE.csvを書いて確かめるテスト
    public class UserTitleTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        //  一時フォルダの作成
        public UserTitleTests()
        {
            Directory.CreateDirectory(folder);
        }

        //  一時フォルダの削除
        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        //  行を書いたUSER_TITLE.csvのパス名を返す
        private string WriteCsv(params string[] lines)
        {
            string path = Path.Combine(folder, "USER_TITLE.csv");
            File.WriteAllLines(path, lines);
            return path;
        }

        //  行のタイトルと、ない場合のフォールバック
        [Fact]
        public void UserTitle_GivesRowTitlesAndFallsBack()
        {
            UserTitle userTitle = new UserTitle(WriteCsv("FTA_W,NOTE1,品名", "FTW_1,NOTE1,材質", "6,2,寸法"));

            // With no category given, the expected result is the FTA_W row.
            Assert.Equal("品名", userTitle.GetTitle(Field.NOTE1));
            Assert.Equal("材質", userTitle.GetTitle(Field.NOTE1, Category.FTW_1, "既定"));
            Assert.Equal("寸法", userTitle.GetTitle(Field.NOTE3, Category.BLTEXT_W));
            Assert.Equal("既定", userTitle.GetTitle(Field.NOTE2, Category.FTA_W, "既定"));
            // With no matching row and no default, the built-in name 備考N is expected.
            Assert.Equal("備考2", userTitle.GetTitle(Field.NOTE2, Category.FTA_W));
            Assert.Equal("既定", userTitle.GetTitle(Field.NOTE10, Category.FTA_MS, "既定"));
            Assert.Equal("備考10", userTitle.GetTitle(Field.NOTE10, Category.FTA_MS));
        }

        //  ver1.3.0の形式とフォールバック
        [Fact]
        public void CompatibleUserTitle_GivesNumberedTitles()
        {
            CompatibleUserTitle userTitle = new CompatibleUserTitle(WriteCsv("FTW_2,NOTE3,Qty"));

            // The compatible form prefixes the field number and a dot: NOTE3 with title Qty gives
            // 3.Qty.
            Assert.Equal("3.Qty", userTitle.GetTitle(Field.NOTE3, Category.FTW_2));
            // FTW_2 has rows, so the missing NOTE10 gives "10." and the default is ignored; FTA_W
            // has no rows, so the default is returned.
            Assert.Equal("10.", userTitle.GetTitle(Field.NOTE10, Category.FTW_2, "既定"));
            Assert.Equal("既定", userTitle.GetTitle(Field.NOTE3, Category.FTA_W, "既定"));
            Assert.Equal("備考3", userTitle.GetTitle(Field.NOTE3, Category.FTA_W));
        }

        //  不正な行でロードが終わり、それより上の行は残る
        [Theory]
        [InlineData("FTX_9,NOTE1,x")]
        [InlineData("FTA_W,NOTE11,x")]
        [InlineData("FTA_W,NOTE1,二重")]
        [InlineData("FTA_W,NOTE2")]
        public void BadRow_EndsLoadKeepingRowsAbove(string badRow)
        {
            // The bad rows are an unknown category, an out-of-range field, a duplicate NOTE1 and a
            // missing title. NOTE3 sits below the bad row and is expected to fall back.
            UserTitle userTitle = new UserTitle(WriteCsv("FTA_W,NOTE1,品名", badRow, "FTA_W,NOTE3,寸法"));

            Assert.Equal("品名", userTitle.GetTitle(Field.NOTE1));
            Assert.Equal("備考2", userTitle.GetTitle(Field.NOTE2));
            Assert.Equal("備考3", userTitle.GetTitle(Field.NOTE3));
        }

        //  ファイルがなければ組み込みの名称
        [Fact]
        public void MissingFile_GivesBuiltInNames()
        {
            UserTitle userTitle = new UserTitle(Path.Combine(folder, "USER_TITLE.csv"));

            Assert.Equal("備考1", userTitle.GetTitle(Field.NOTE1));
        }

        //  ダブルクォートで囲んだタイトルはカンマと""を含められる
        [Fact]
        public void QuotedTitle_ReachesGetTitleWhole()
        {
            // The quoted title contains a comma and doubled quotes; it is expected whole, with
            // each "" collapsed to ".
            UserTitle userTitle = new UserTitle(WriteCsv("FTA_W,NOTE1,\"長さ,幅 \"\"mm\"\"\""));

            Assert.Equal("長さ,幅 \"mm\"", userTitle.GetTitle(Field.NOTE1));
        }

        //  パスを渡さなければインストールフォルダのレジストリキーから探す
        [Fact]
        public void DefaultPath_ComesFromInstallFolderKey()
        {
            // With no registry key, the expected path is the relative bin\USER_TITLE.csv.
            Assert.Equal("bin\\USER_TITLE.csv", new UserTitle().UserTitlePath);

            Directory.CreateDirectory(Path.Combine(folder, "bin"));
            File.WriteAllLines(Path.Combine(folder, "bin", "USER_TITLE.csv"), new[] { "FTA_W,NOTE2,工程名" });
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                try
                {
                    using (RegistryKey key = baseKey.CreateSubKey("Software\\ZalriTra\\Kouteizu"))
                    {
                        // DIR_HOME points at the temp folder, so the expected path becomes that
                        // folder joined with bin\USER_TITLE.csv.
                        key.SetValue("DIR_HOME", folder);
                    }

                    UserTitle userTitle = new UserTitle();
                    Assert.Equal(Path.Combine(folder, "bin\\USER_TITLE.csv"), userTitle.UserTitlePath);
                    Assert.Equal("工程名", userTitle.GetTitle(Field.NOTE2));
                    Assert.Equal("2.工程名", new CompatibleUserTitle().GetTitle(Field.NOTE2));
                }
                finally
                {
                    // This deletes the whole Software\ZalriTra tree; passing false stops it from
                    // throwing if the tree is absent.
                    baseKey.DeleteSubKeyTree("Software\\ZalriTra", false);
                }
            }
        }
    }

}
