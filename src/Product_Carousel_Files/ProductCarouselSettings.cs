namespace JalvoTix.Product_Carousel_Files {
    
    /// <summary>
    /// public holder for the ProductCarouselSettings
    /// </summary>
    public class ProductCarouselSettings {
        
        /// <summary>
        /// Carousel's area ratio to total control area size.
        /// </summary>
        public double CarouselRatio { get; set; }
        
        /// <summary>
        /// What orientation is the control in.  Vertical, Horizontal, Hidden.
        /// </summary>
        public CarouselOrientation ControlOrientation { get; set; }
        
        /// <summary>
        /// The Y pixel the product images will intersect
        /// </summary>
        public int Ypos { get; set; }
        
        /// <summary>
        /// The X pixel the product images will intersect
        /// </summary>
        public int Xpos { get; set; }
        
        /// <summary>
        /// How large in magnification should the active image become.
        /// </summary>
        public double ImageMaxScale { get; set; }
        
        /// <summary>
        /// Width of each image view element
        /// </summary>
        public int ImageWidth { get; set; }
        
        /// <summary>
        /// Height of each image view element
        /// </summary>
        public int ImageHeight { get; set; }
        
        /// <summary>
        /// Gap in pixels between the images that are displayed in the carousel
        /// </summary>
        public double ImageDistance { get; set; }
        
        /// <summary>
        /// When scrolling how much should the non active image scale down.
        /// </summary>
        public double ScaleDownFactor { get; set; }
        
        /// <summary>
        /// How fast should the opacity of the image fade down
        /// </summary>
        public double FadeFactor { get; set; }
    }
}
