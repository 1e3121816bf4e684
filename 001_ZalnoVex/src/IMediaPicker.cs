/*
 * Contract for platform code to pick a photo or video from the camera or gallery and return its
 * file path.
 */
using System.Threading.Tasks;

namespace ZalnoVex
{
    public interface IMediaPicker
    {
        Task<string> GetPathToPictureFromCamera();
        Task<string> GetPathToPictureFromGallery();
        Task<string> GetPathToVideoFromCamera();
        Task<string> PathToVideoFromGallery();
    }
}
