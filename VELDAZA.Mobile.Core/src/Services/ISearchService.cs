 /*
  * Runs a grouped search and returns the result groups in a ServiceResponse.
  */
 using System.Collections.Generic;
 using System.Linq.Expressions;
 using System.Threading.Tasks;
 using VELDAZA.Mobile.Core.Models;
 using VELDAZA.Mobile.Core.Models.Domain;
 using VELDAZA.Mobile.Core.Models.Responses;
 using VELDAZA.Mobile.Core.Services.DataAccess;
 
 namespace VELDAZA.Mobile.Core.Services
 {
 	public interface ISearchService
 	{
		/// <summary>
		/// Unlike IJGApiClient.SearchAsync, this takes no countryCode.
		/// </summary>
		Task<ServiceResponse<List<SearchResultsGroup>>> SearchAsync(string query, int resultsPerGroup = 0, int offset = 0, string specificGroup = "");
	}
 }
