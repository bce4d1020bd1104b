using System.IO;
using System.Threading.Tasks;

namespace ZaldaTia.Models
{
    /// <summary>
    /// The platform's photo picker, given through DependencyService.
    /// </summary>
    public interface IPicturePicker
    {
        Task<Stream> GetImageStreamAsync();
    }
}
