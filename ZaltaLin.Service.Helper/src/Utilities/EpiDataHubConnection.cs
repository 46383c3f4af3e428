/*
 * Wraps one SignalR hub connection: the constructor only builds the connection and its proxy,
 * Connect must run before HubProxy is used, and Dispose closes it.
 */
using System;
using System.Configuration;
using log4net;
using Microsoft.AspNet.SignalR.Client;

namespace ZaltaLin.Service.Helper.Utilities
{
    /// <summary>
    /// SignalR connection to the data hub at the EpiDataHubUrl setting.
    /// </summary>
    public class EpiDataHubConnection : IDisposable
    {
        private readonly ILog _logger;
        private readonly HubConnection _connection;

        public IHubProxy HubProxy { get; }

        public EpiDataHubConnection(ILog logger)
        {
            _logger = logger;
            _connection = new HubConnection(ConfigurationManager.AppSettings["EpiDataHubUrl"]);
            HubProxy = _connection.CreateHubProxy("EpiDataHub");
        }

        public void Connect(string token)
        {
            // The bearer header is set before Start so the start requests carry it.
            _connection.Headers["Authorization"] = "Bearer " + token;
            // Blocks the caller until start completes; a failed start surfaces as an exception
            // from Wait.
            _connection.Start().Wait();
            _logger?.Info("Connected to data hub " + _connection.Url);
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}
