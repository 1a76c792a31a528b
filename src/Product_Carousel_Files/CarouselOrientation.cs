namespace JalvoTix.Product_Carousel_Files
{
    /// <summary>
    /// Where the carousel sits beside the MediaSlider. Hidden puts it in a slide-out overlay.
    /// </summary>
    public enum CarouselOrientation
    {
        Vertical,
        Horizontal,
        Hidden
    }
}
