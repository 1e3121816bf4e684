/*
 * Contract for platform code to supply three document folder paths.
 */
namespace ZalnoVex
{
    public interface IDocumentsPath
    {
        string GetNewestDocumentsPath();
        string GetDocumentsPath();
        string GetOldDocumentsPath();
    }
}
