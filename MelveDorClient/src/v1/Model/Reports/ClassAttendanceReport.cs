/*
 * Declares the class attendance report model; it has no properties, so it carries no data.
 */
namespace MelveDor.Client.v1.Model.Reports
{
    public class ClassAttendanceReport
    {
    }
}
