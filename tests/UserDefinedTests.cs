/*
 * Checks the user-defined erase algorithm: a space-separated hex pattern given to
 * InitializeRubbish_for_UserDefined_algorithm becomes the rule, one pass per byte, and
 * EraseAndDeleteFile overwrites, deletes and counts a file by its extension. An empty pattern
 * clears the rule, after which a file is neither changed nor counted.
 */
using System.IO;
using System.Linq;
using System.Collections;
using PrilaVo.corelib;
using Xunit;

namespace PrilaVo.Tests
{
    public class UserDefinedTests
    {
        [Fact]
        public void A_rule_is_read_back_and_erases_with_its_passes()
        {
            csUserDefined_algorithm.InitializeRubbish_for_UserDefined_algorithm("00 FF 55");
            string filePath = Path.Combine(TestFolders.NewFolder(), "notes.log");
            File.WriteAllText(filePath, "the user's secret notes");
            // The link is made before erasing, so the bytes the passes wrote can still be read
            // after the file is deleted.
            string link = TestFolders.LinkTo(filePath);
            Hashtable usersDeleteStatictic = new Hashtable();
            csUserDefined_algorithm algorithm = new csUserDefined_algorithm();

            algorithm.EraseAndDeleteFile(filePath, ref usersDeleteStatictic);

            Assert.Equal(new[] { "00", "FF", "55" }, csUserDefined_algorithm.GetUserDefinedAlgorithmRule());
            Assert.Equal(3, algorithm.numberPasses);
            Assert.False(File.Exists(filePath));
            // The text has 23 characters, so the last pass, 0x55, fills all 23 bytes.
            Assert.Equal(Enumerable.Repeat((byte)0x55, 23), File.ReadAllBytes(link));
            // Statistics are keyed by extension, here one deleted .log file.
            Assert.Equal(1, usersDeleteStatictic[".log"]);
        }

        [Fact]
        public void An_empty_pattern_sets_no_rule_and_leaves_a_file_as_it_is()
        {
            // A rule is set first so that the test shows the empty pattern clearing it, not just a
            // rule never set.
            csUserDefined_algorithm.InitializeRubbish_for_UserDefined_algorithm("00 FF");
            csUserDefined_algorithm.InitializeRubbish_for_UserDefined_algorithm("");
            string filePath = Path.Combine(TestFolders.NewFolder(), "notes.log");
            File.WriteAllText(filePath, "kept");
            Hashtable usersDeleteStatictic = new Hashtable();
            csUserDefined_algorithm algorithm = new csUserDefined_algorithm();

            algorithm.EraseAndDeleteFile(filePath, ref usersDeleteStatictic);

            Assert.Null(csUserDefined_algorithm.GetUserDefinedAlgorithmRule());
            Assert.Equal(0, algorithm.numberPasses);
            Assert.Equal("kept", File.ReadAllText(filePath));
            Assert.Empty(usersDeleteStatictic);
        }
    }
}
