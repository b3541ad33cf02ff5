/*
 * Tests that the converter reads every file with the requested extension in a folder as an
 * old-format object and passes it to a callback. It deletes a file only when both loading and the
 * callback succeed. Each test gets its own temporary folder, which the constructor creates and
 * Dispose deletes recursively, so saved files never carry over between tests. Save writes an
 * OldItem through SaveLoadObjectXML, the serializer whose output the converter is expected to read
 * back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using ConvertFrom2_0Lib;
using Xunit;

namespace CalsaLia.Tests.ConvertFrom20
{
    public class RefactoredObjectConverterTests : IDisposable
    {
        /// <summary>
        /// A minimal type with one public field, enough for an XML round trip that the callback can
        /// inspect by name.
        /// </summary>
        public class OldItem
        {
            public string Name;
        }

        /// <summary>
        /// A fresh GUID suffix gives each test instance its own folder, so tests running in
        /// parallel never see each other's files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "h038-" + Guid.NewGuid().ToString("N"));

        public RefactoredObjectConverterTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Save(string fileName, string name)
        {
            string path = Path.Combine(dir, fileName);
            new SaveLoadObjectXML().SaveObject(path, new OldItem { Name = name });
            return path;
        }

        [Fact]
        public void ConvertedFilesGoAndAFileThatFailsStaysWithoutStoppingTheOthers()
        {
            string good = Save("a.old", "a");
            string broken = Path.Combine(dir, "b.old");
            // Plain text instead of XML, so loading this file fails; the converter must leave it
            // in place and go on with the rest.
            File.WriteAllText(broken, "not xml");
            string failing = Save("c.old", "c");
            string otherKind = Save("d.other", "d");
            var converted = new List<string>();

            // The callback throws for "c", so that file must stay while "a" is still converted and
            // deleted. "d.other" has the wrong extension and is never read.
            RefactoredObjectConverter.ConvertAll<OldItem>(dir, ".old", item =>
            {
                if (item.Name == "c")
                    throw new InvalidOperationException("no such parameter");
                converted.Add(item.Name);
            });

            Assert.Equal(new[] { "a" }, converted);
            Assert.False(File.Exists(good));
            Assert.True(File.Exists(broken));
            Assert.True(File.Exists(failing));
            Assert.True(File.Exists(otherKind));
        }

        [Fact]
        public void FilesStayWhenAskedAndAMissingFolderConvertsNothing()
        {
            string path = Save("a.old", "a");
            var converted = new List<string>();

            // The trailing false asks the converter to keep converted files. The second call
            // points at a folder that does not exist and must add nothing rather than throw.
            RefactoredObjectConverter.ConvertAll<OldItem>(dir, ".old", item => converted.Add(item.Name), false);
            RefactoredObjectConverter.ConvertAll<OldItem>(Path.Combine(dir, "missing"), ".old", item => converted.Add(item.Name));

            Assert.Equal(new[] { "a" }, converted);
            Assert.True(File.Exists(path));
        }
    }
}
