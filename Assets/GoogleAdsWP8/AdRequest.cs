namespace GoogleAdsWP8
{
	/// <summary>
	/// Gender for an AdMob ad request.
	/// </summary>
	public enum UserGender
	{
		/// <summary>
		/// Value indicating the gender is unknown.
		/// </summary>			
		Unknown,
			
		/// <summary>
		/// Value indicating the gender is male.
		/// </summary>		
		Male,
			
		/// <summary>
		/// Value indicating the gender is female.
		/// </summary>		
		Female
	};

	/// <summary>
	/// Contains information about an AdMob ad request.
	/// </summary>	
	public sealed class AdRequest
	{		
		/// <summary>
		/// Gets or sets the birthday for the ad request.
		/// </summary>		
		public System.Nullable<System.DateTimeOffset> Birthday { get; set; }
			
		/// <summary>
		/// Gets or sets additional parameters to be passed to adapters used for the ad request.
		/// </summary>		
		public System.Collections.Generic.IDictionary<string, object> Extras { get; set; }
			
		/// <summary>
		/// Gets or sets a value indicating whether the ad request should always 
		/// return a real ad, even for devices that are otherwise determined to be test devices.
		/// </summary>		
		public bool ForceTesting {get;set;}
			
		/// <summary>
		/// Gets or sets a value for the gender of the user.
		/// </summary>		
		public UserGender Gender { get; set; }
			
		/// <summary>
		/// Gets or sets keywords for defining the content for the ad request.
		/// </summary>		
		public string[] Keywords {get;set;}
			
		/// <summary>
		/// Gets or sets the location for the ad request.
		/// </summary>		
		public Geocoordinate Location { get; set; }							

		/// <summary>
		/// Creates an AdRequest object.
		/// </summary>	
		public AdRequest() {}
	}
}
