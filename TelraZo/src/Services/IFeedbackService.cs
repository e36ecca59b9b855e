/*
 * Sends feedback text with a sender name, email and device details.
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
