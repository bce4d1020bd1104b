using System.Threading.Tasks;

namespace ZaldaTia.Models
{
    /// <summary>
    /// The platform's Facebook sign-in, given through DependencyService.
    /// </summary>
    public interface IFacebookLogin
    {
        Task<FacebookProfile> Login();
    }
}
