/*
 * Pairs a list of sessions with the next session's start date, which may be null.
 */
using MelveDor.Client.v1.Model;
using System;
using System.Collections.Generic;

namespace TelraZo.Services.Customer
{
    public class GetSessionsForCompanyResult
    {
        public IList<Session> Sessions { get; set; }
        public DateTimeOffset? NextSessionStartDate { get; set; }
    }
}
