/*
 * Checks a registry folder wrapper under the local machine, classes and current user roots. The
 * first test writes a string, a bool and an int under one key and saves. It then reopens the key
 * with both flags false and reads the values back, checking that a missing name or a non-numeric
 * string gives the caller's default. Its finally block deletes the key under SOFTWARE, so a later
 * run starts without it. The second test expects that opening the same key with both flags false
 * under the classes and user roots gives an invalid folder.
 */
using InstallUtils;
using Xunit;

namespace Security.Tests
{
    public class RegistryFolderTests
    {
        private const string KEY = @"SOFTWARE\SecurityTests";

        [Fact]
        public void ValuesWrittenAreReadBack()
        {
            using (RegistryFolder folder = RegistryFolder.FolderFromLocalMachine(KEY))
            {
                Assert.True(folder.Valid);
                folder.SetString("text", "value");
                folder.SetBool("flag", true);
                folder.SetInt("number", 42);
                folder.Save();
            }
            try
            {
                using (RegistryFolder folder = RegistryFolder.FolderFromLocalMachine(KEY, false, false))
                {
                    Assert.Equal("value", folder.GetString("text"));
                    Assert.True(folder.GetBool("flag", false));
                    Assert.Equal(42, folder.GetInt("number", 0));
                    // A missing value gives the default; a string that is no number does too.
                    Assert.Equal(7, folder.GetInt("missing", 7));
                    Assert.Equal(7, folder.GetInt("text", 7));
                    // Unlike GetInt, GetBool on the non-boolean string gives false even though
                    // true is passed as the default.
                    Assert.False(folder.GetBool("text", true));
                }
            }
            finally
            {
                using (RegistryFolder software = RegistryFolder.FolderFromLocalMachine("SOFTWARE"))
                {
                    software.DeleteSubFolder("SecurityTests");
                }
            }
        }

        [Fact]
        public void AMissingFolderIsCreatedOnlyWhenAsked()
        {
            using (RegistryFolder folder = RegistryFolder.FolderFromClasses(KEY, false, false))
            {
                Assert.False(folder.Valid);
            }
            using (RegistryFolder folder = RegistryFolder.FolderFromUser(KEY, false, false))
            {
                Assert.False(folder.Valid);
            }
        }
    }
}
