/*
 * Negative long code for a session lookup whose company was not found.
 */
using MelveDor.Client.v1.Model;
using System.Linq.Expressions;

namespace TelraZo.Services
{
    public enum GetSessionsStatus : long
    {
        CompanyNotFound = -1
    }
}
