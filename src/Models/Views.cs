/*
 * Wrapper exposing a single Xamarin.Forms View through its content property.
 */
using Xamarin.Forms;

namespace ZaldaTia.Models
{
    public class Views
    {
        public View content { get; set; }
    }
}
