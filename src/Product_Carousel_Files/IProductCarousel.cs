namespace JalvoTix.Product_Carousel_Files
{
    /// <summary>
    /// What the settings view calls on its ProductCarousel.
    /// </summary>
    public interface IProductCarousel
    {
        void ShowSettings();
        void HideSettings();
        void ToggleSettings();
        void UpdateSettings(ProductCarouselSettings newSettings);
        void ClearSlider();
        void JumpToCatagory(int catagoryIndex);
    }
}
