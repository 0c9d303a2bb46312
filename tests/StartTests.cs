/*
 * Checks from the built assembly's metadata, without running it, that its entry point is App.Main
 * and that the page named by App.xaml's StartupUri was compiled into g.resources.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Xunit;

namespace GUI_renaming_0365users.Tests
{
    public class StartTests
    {
        [Fact]
        public void AppStartsAndOpensItsCompiledStartupPage()
        {
            using var pe = new PEReader(File.OpenRead(Path.Combine(System.AppContext.BaseDirectory, "GUI_renaming_0365users.dll")));
            var metadata = pe.GetMetadataReader();

            // The CLI header's entry-point field is resolved to a method, whose declaring type and
            // name must spell App.Main.
            var main = metadata.GetMethodDefinition(MetadataTokens.MethodDefinitionHandle(pe.PEHeaders.CorHeader.EntryPointTokenOrRelativeVirtualAddress));
            var app = metadata.GetTypeDefinition(main.GetDeclaringType());
            Assert.Equal("GUI_renaming_0365users.App.Main", $"{metadata.GetString(app.Namespace)}.{metadata.GetString(app.Name)}.{metadata.GetString(main.Name)}");

            var resource = metadata.ManifestResources.Select(metadata.GetManifestResource).Single(r => metadata.GetString(r.Name) == "GUI_renaming_0365users.g.resources");
            // Managed resources sit in the CLI resources directory at their offset, each preceded
            // by a four-byte length that is read next.
            var section = pe.GetSectionData(pe.PEHeaders.CorHeader.ResourcesDirectory.RelativeVirtualAddress);
            var data = section.GetReader((int)resource.Offset, section.Length - (int)resource.Offset);
            var bytes = data.ReadBytes(data.ReadInt32());
            var pages = new ResourceReader(new MemoryStream(bytes)).Cast<DictionaryEntry>().Select(e => (string)e.Key);

            var startupUri = XDocument.Load(Path.Combine(SourceFolder(), "../src/App.xaml")).Root.Attribute("StartupUri").Value;
            // Compiled pages are keyed by lower-case .baml paths, so MainWindow.xaml would be
            // looked for as mainwindow.baml.
            Assert.Contains(Path.ChangeExtension(startupUri, ".baml").ToLowerInvariant(), pages);
        }

        /// <summary>
        /// Gives this source file's build-time folder, so App.xaml is read from the source tree
        /// rather than the output.
        /// </summary>
        private static string SourceFolder([CallerFilePath] string path = "") => Path.GetDirectoryName(path);
    }
}
