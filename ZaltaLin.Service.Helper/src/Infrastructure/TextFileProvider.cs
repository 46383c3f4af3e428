/*
 * Reads a template file into one string, resolving fileName against the process's current working
 * directory; an absolute fileName is used as given because Path.Combine then returns it unchanged.
 */
using System;
using System.IO;

namespace ZaltaLin.Service.Helper.Infrastructure
{
    public class TextFileProvider : IEmailTemplateProvider
    {
        public string GetEmailTemplate(string fileName)
        {
            return File.ReadAllText(Path.Combine(Environment.CurrentDirectory, fileName));
        }
    }
}
