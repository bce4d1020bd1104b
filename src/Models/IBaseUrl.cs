namespace ZaldaTia.Models
{
    /// <summary>
    /// The platform's folder of local web files, given through DependencyService.
    /// </summary>
    public interface IBaseUrl
    {
        string Get();
    }
}
