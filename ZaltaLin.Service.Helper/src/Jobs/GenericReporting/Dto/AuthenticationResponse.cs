/*
 * Holds a version string and a numeric status code.
 */
using System;

namespace ZaltaLin.Service.Helper.Jobs.GenericReporting.Dto
{
    public class AuthenticationResponse
    {
        public string Version { get; set; }
        public int StatusCode { get; set; }
    }
}
