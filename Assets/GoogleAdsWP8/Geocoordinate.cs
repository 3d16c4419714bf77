using System;

namespace GoogleAdsWP8
{
	/// <summary>
	/// Geocoordinate satellite data.
	/// </summary>	
	public sealed class GeocoordinateSatelliteData
	{		
		/// <summary>
		/// Gets the horizontal dilution of precision.
		/// </summary>		
		public System.Nullable<double> HorizontalDilutionOfPrecision { get; private set; }

		/// <summary>
		/// Gets the position dilution of precision.
		/// </summary>		
		public System.Nullable<double> PositionDilutionOfPrecision { get; private set; }

		/// <summary>
		/// Gets the vertical dilution of precision.
		/// </summary>		
		public System.Nullable<double> VerticalDilutionOfPrecision { get; private set; }

	}

	/// <summary>
	/// Position source.
	/// </summary>	
	public enum PositionSource
	{
		/// <summary>
		/// Value indicating position source is cellular triangulation.
		/// </summary>		
		Cellular,

		/// <summary>
		/// Valueindicating position source is the satellite.
		/// </summary>		
		Satellite,

		/// <summary>
		/// Value indicating position source is the wi-fi.
		/// </summary>		
		WiFi
	};

	/// <summary>
	/// Geocoordinate object.
	/// </summary>	
	public sealed class Geocoordinate
	{
		/// <summary>
		/// Gets the accuracy of the latitude and longitude coordinates.
		/// </summary>		
		public Double Accuracy { get; private set; }

		/// <summary>
		/// Gets the altitude portion of a geographic coordinate.
		/// </summary>		
		public System.Nullable<double> Altitude { get; private set; }

		/// <summary>
		/// Gets the accuracy of the altitude reading.
		/// </summary>		
		public System.Nullable<double> AltitudeAccuracy { get; private set; }

		/// <summary>
		/// Gets the heading.
		/// </summary>		
		public System.Nullable<double> Heading { get; private set; }

		/// <summary>
		/// Gets the latitude portion of a geographic coordinate.
		/// </summary>		
		public Double Latitude { get; private set; }

		/// <summary>
		/// Gets the longitude portion of a geographic coordinate.
		/// </summary>		
		public Double Longitude { get; private set; }

		/// <summary>
		/// Gets the position source.
		/// </summary>		
		public PositionSource PositionSource { get; private set; }

		/// <summary>
		/// Gets the information about the data obtained from satellites.
		/// </summary>		
		public GeocoordinateSatelliteData SatelliteData { get; private set; }

		/// <summary>
		/// Gets the speed at the time that geographic coordinates are collected.
		/// </summary>		
		public System.Nullable<double> Speed { get; private set; }

		/// <summary>
		/// Gets the time the position was determined.
		/// </summary>		
		public DateTimeOffset Timestamp { get; private set; }													

		/// <summary>
		/// Creates a Geocoordinate object.
		/// </summary>	
		public Geocoordinate() {}
	}
}
