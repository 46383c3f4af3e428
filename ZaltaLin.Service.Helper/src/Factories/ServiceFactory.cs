using System;
using Microsoft.Extensions.DependencyInjection;

namespace ZaltaLin.Service.Helper.Factories
{
    /// <summary>
    /// Static service locator: hands out the services of the container set in ServiceProvider.
    /// </summary>
    public static class ServiceFactory
    {
        public static IServiceProvider ServiceProvider { get; set; }

        public static T GetService<T>()
        {
            return ServiceProvider.GetService<T>();
        }
    }
}
