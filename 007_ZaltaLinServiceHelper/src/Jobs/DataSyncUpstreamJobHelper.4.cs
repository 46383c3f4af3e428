using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Infrastructure;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System.Net.Http;
using System.Net.Http.Headers;

namespace ZaltaLin.Service.Helper.Jobs
{
	public partial class DataSyncUpstreamJobHelper
	{
	}
}
