namespace RalsaRio.Interfaces.Services
{
    /// <summary>
    /// The service of general helpers, implemented by CommonService.
    /// </summary>
    public interface ICommonService
    {
    }
}
