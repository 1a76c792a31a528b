using System;

namespace JalvoTix.Product_Carousel_Files
{
    public class TouchCarouselEventArgs : EventArgs
    {
        /// <summary>
        /// The Index of the product that was selected.
        /// </summary>
        public int IndexSelected { get; private set; }

        public TouchCarouselEventArgs(int indexSelected)
        {
            IndexSelected = indexSelected;
        }
    }
}
