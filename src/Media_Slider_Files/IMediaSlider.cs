/*
 * Lists what callers can do with a media slider: move left or right, add media from a folder or a
 * single file, clear, refresh, jump to a column, and start or stop media.
 */
using System.IO;

namespace JalvoTix.Media_Slider_Files
{
    /// <summary>
    /// The public methods of a MediaSlider.
    /// </summary>
    public interface IMediaSlider
    {
        void MoveLeft();
        void MoveRight();
        void AddMediaFromDirectory(DirectoryInfo mediaDirectory);
        void ClearSlider();
        void RefreshMediaSlider();
        void AddSingleFile(FileInfo filePath);
        void JumpToColumn(int column, bool animate);
        bool StopMedia();
        bool StartMedia();
    }
}
