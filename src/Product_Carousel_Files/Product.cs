using System.Windows.Media.Imaging;

namespace JalvoTix.Product_Carousel_Files
{
  public class Product
  {
    public string[] ContentPaths;
    public BitmapImage Thumbnail;
    public BitmapImage SelectedThumbnail;
    public int Index; //Item's index in the Product Carousel's list
    


    /// <summary>
    /// Constructs an empty product.
    /// </summary>
    public Product()
    {
      // An empty product holds one empty path rather than an empty array, and Index -1 is no valid
      // list position.
      ContentPaths = new[] { "" };
      Thumbnail = null;
      Index = -1;
    }

    /// <summary>
    /// Constructs a product from the given values.
    /// </summary>
    /// <param name="contentPaths">The paths of the product's content.</param>
    /// <param name="thumbnail">The thumbnail image.</param>
    /// <param name="selectedThumbnail">The thumbnail image shown when selected.</param>
    /// <param name="index">The product's index.</param>
    public Product(string[] contentPaths, BitmapImage thumbnail, BitmapImage selectedThumbnail, int index)
    {
      // The array is kept by reference, so later changes by the caller show here.
      ContentPaths = contentPaths;
      Thumbnail = thumbnail;
      SelectedThumbnail = selectedThumbnail;
      Index = index;
    }
  }
}
