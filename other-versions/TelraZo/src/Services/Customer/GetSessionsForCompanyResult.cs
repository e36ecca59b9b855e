/*
 * Holds a company's sessions together with a nullable start date for the next session.
 */
using MelveDor.Client.v1.Model;
using System;
using System.Collections.Generic;

namespace TelraZo.Services.Customer {
    public class GetSessionsForCompanyResult {
        public IList<Session> Sessions { get; set; }
        public DateTimeOffset? NextSessionStartDate { get; set; }
    }
}
