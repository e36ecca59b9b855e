/*
 * Sends a named user's feedback message with device details and returns a bool result.
 */
using MelveDor.Api.Constants;
using System.Threading.Tasks;

namespace TelraZo.Services
{
    public interface IFeedbackService
    {
        Task<bool> SendFeedbackAsync(string name, string email, string message, UserDevice device);
    }
}
