/*
 * Requests attendance reports for an instructor or a class over a date range, or for an explicit
 * set of sessions. The class and session endpoints each serve both the byte download and the typed
 * ClassAttendanceReport. The format parameter, Csv for downloads and Object for typed reads, is
 * what tells the two apart. Date bounds travel as DateTime values in the parameter dictionary.
 */
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model.Reports;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveDor.Client.v1
{
    public class Reports : _Base
    {
        public Reports(string url, string partnerKey) : base(url, partnerKey)
        {
        }

        /// <summary>
        /// Both bounds are passed on without checks, so a from later than to is sent as given.
        /// </summary>
        public async Task<byte[]> DownloadInstructorAttendanceReportAsync(long instructorId, DateTime from, DateTime to)
        {
            IDictionary<string, string> segments = new Dictionary<string, string>();
            segments.Add("instructor_id", instructorId.ToString());
            var parameters = new Dictionary<string, object>();
            parameters.Add("from", from);
            parameters.Add("to", to);
            parameters.Add("format", ReportFormats.Csv);

            return await DownloadFileAsync("v1/reports/attendance/instructor/{instructor_id}", segments, parameters);
        }

        public async Task<byte[]> DownloadClassAttendanceReportAsync(long classId, DateTime from, DateTime to)
        {
            IDictionary<string, string> segments = new Dictionary<string, string>();
            segments.Add("class_id", classId.ToString());
            var parameters = new Dictionary<string, object>();
            parameters.Add("from", from);
            parameters.Add("to", to);
            parameters.Add("format", ReportFormats.Csv);

            return await DownloadFileAsync("v1/reports/attendance/class/{class_id}", segments, parameters);
        }

        /// <summary>
        /// Shares its path and parameters with the class download above except for format, so a
        /// change to one usually belongs in both.
        /// </summary>
        public async Task<ClassAttendanceReport> GetClassAttendanceReportAsync(long classId, DateTime from , DateTime to)
        {
            IDictionary<string, string> segments = new Dictionary<string, string>();
            segments.Add("class_id", classId.ToString());
            var parameters = new Dictionary<string, object>();
            parameters.Add("from", from);
            parameters.Add("to", to);
            parameters.Add("format", ReportFormats.Object);

            return await GetOneAsync<ClassAttendanceReport>("v1/reports/attendance/class/{class_id}", segments, parameters);
        }

        public async Task<ClassAttendanceReport> GetClassAttendanceReportAsync(IList<string> sessionIDs)
        {
            var parameters = new Dictionary<string, object>();
            // The ids are joined with commas, so ["a","b"] becomes "a,b" and an empty list becomes
            // an empty string. A null list makes string.Join throw ArgumentNullException before
            // any request is built.
            parameters.Add("sessionIDs", string.Join(",", sessionIDs));
            parameters.Add("format", ReportFormats.Object);

            return await GetOneAsync<ClassAttendanceReport>("v1/reports/attendance/session", null, parameters);
        }

        public async Task<byte[]> DownloadClassAttendanceReportAsync(IList<string> sessionIDs)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("sessionIDs", string.Join(",", sessionIDs));
            parameters.Add("format", ReportFormats.Csv);

            return await DownloadFileAsync("v1/reports/attendance/session", null, parameters);
        }

    }
}
