namespace JalvoTix.Thumbnail_Grid_Files
{
     /// <summary>
     /// What a Thumbnail, the settings view and the selector call on their ThumbnailGrid.
     /// </summary>
     public interface IThumbnailGrid
     {
          void ShowSelector(string directory);
          void HideSelector();
          void CreateMediaSlider(string directory, Thumbnail thumbnail);
          void UpdateThumbnailFiles();
          void UpdateSettings();
          void ShowEditing();
          void HideSettings();
     }
}
