namespace VELDAZA.Mobile.Core.Models.Responses
{
	/// <summary>
	/// Web service response.
	/// </summary>
	public class ServiceResponse<T> : ServiceResponse
	{
		/// <summary>
		/// Get or sets the data within response.
		/// </summary>
		/// <value>The data.</value>
		public T Data { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ServiceResponse"/> class.
		/// </summary>
		/// <param name="data">Response containing data.</param>
		public ServiceResponse (T data) : base()
		{
			Data = data;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VELDAZA.Mobile.Core.Models.Responses.ServiceResponse`1"/> class.
		/// </summary>
		/// <param name="errorTitle">Error title.</param>
		/// <param name="errorText">Error text.</param>
		public ServiceResponse (string errorTitle, string errorText) : base (errorTitle, errorText)
		{
			// On failure Data is default(T), null or zero, so a default Data alone cannot show
			// that the call failed; the error title and text do.
			Data = default(T);
		}
	}
}
