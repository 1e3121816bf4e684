/*
 * Supplies documents folder paths through the dependency service; on Android all three lookups
 * return the same SpecialFolder.Personal folder, so the newest, current and old paths are
 * identical.
 */
using ZalnoVex.Droid;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(DocumentsPath_Droid))]
namespace ZalnoVex.Droid
{
    public class DocumentsPath_Droid : IDocumentsPath
    {
        public DocumentsPath_Droid() { }

        /// <summary>
        /// A caller that compares these paths or moves files between them sees no difference on
        /// this platform.
        /// </summary>
        public string GetNewestDocumentsPath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        }

        public string GetDocumentsPath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        }

        public string GetOldDocumentsPath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        }
    }
}
