/*
 * Holds a text and a description for binding; each setter notifies through SetProperty only when
 * its value changes.
 */
namespace ZaldaTia.ViewModels
{
    public class ItemDetailViewModel : BaseViewModel
    {
        string text;
        string description;

        public string Text
        {
            get { return text; }
            set { SetProperty(ref text, value); }
        }

        public string Description
        {
            get { return description; }
            set { SetProperty(ref description, value); }
        }
    }
}
