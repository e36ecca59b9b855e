/*
 * Declares the Invoice model; it has no properties, so it carries no data.
 */
namespace MelveDor.Client.v1.Model
{
    public class Invoice
    {
    }
}
