/*
 * Pairs a Guid identifier with a url string for one document.
 */
using System;

namespace MelveDor.Client.Files
{
    public class Document
    {
        public Guid Id { get; set; }
        public string Url { get; set; }
    }
}
