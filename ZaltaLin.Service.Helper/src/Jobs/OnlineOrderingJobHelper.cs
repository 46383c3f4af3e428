using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using log4net;
using Newtonsoft.Json.Linq;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;

/// <summary>
/// Online ordering job: takes the orders the e-commerce API holds for this site and hands them to
/// the POS CloudSync API, both called with the site's token that the OnlineOrdering screen read
/// from the CloudSync database when the settings were saved.
/// </summary>
namespace ZaltaLin.Service.Helper.Jobs
{
	public class OnlineOrderingJobHelper
	{
		public GeneralCustomConfigurationModel GeneralConfig { get; private set; }
		private OnlineorderModel _config;
		private ILog _logger;
		private bool _manualRun;

		public OnlineOrderingJobHelper(GeneralCustomConfigurationModel generalConfig, OnlineorderModel config, ILog logger = null, bool manualRun = false)
		{
			GeneralConfig = generalConfig;
			_config = config;
			_logger = logger;
			_manualRun = manualRun;
		}

		/// <summary>
		/// Returns the number of orders handed on. A failure is stored as an OnlineOrdering failed
		/// job and rethrown.
		/// </summary>
		public async Task<int> TriggerOnlineOrdersJob()
		{
			try
			{
				using (var client = new HttpClient())
				{
					if (!string.IsNullOrEmpty(_config.Token))
					{
						client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _config.Token.Trim());
					}
					else
					{
						client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(_config.SiteName + ":" + _config.SitePassword)));
					}

					var response = await client.GetAsync(_config.ApiEcommerce);
					response.EnsureSuccessStatusCode();
					var body = await response.Content.ReadAsStringAsync();

					// An empty answer or an empty list means no order is waiting.
					var orders = string.IsNullOrWhiteSpace(body) ? new JArray() : JToken.Parse(body);
					var count = orders is JArray list ? list.Count : 1;
					if (count > 0)
					{
						response = await client.PostAsync(_config.ApiCloludSync, new StringContent(orders.ToString(), Encoding.UTF8, "application/json"));
						response.EnsureSuccessStatusCode();
					}

					_logger?.Info($"{count} online orders of {_config.SiteName} handed to the POS ({(_manualRun ? "manual" : "scheduled")} run) at {DateTime.Now}");
					return count;
				}
			}
			catch (Exception ex)
			{
				CommonDataAccessHelper.InsertFailedJob(new FailedJobModel
				{
					JobType = JobType.OnlineOrdering,
					RunDate = DateTime.Now,
					Exception = "Failed to hand on the online orders cause of " + ex.Message
				});
				throw;
			}
		}
	}
}
