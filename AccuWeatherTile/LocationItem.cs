/*
 * Holds one location's name, state and zip code; equality compares zip codes only, and ToString
 * shows "Name, State".
 */
namespace AccuWeatherTile
{
  public class LocationItem
  {
    public LocationItem(string name, string state, string zipCode)
    {
      Name = name;
      State = state;
      ZipCode = zipCode;
    }
    
    public string Name { get; set; }
    
    public string State { get; set; }
    
    public string ZipCode { get; set; }

    public override bool Equals(object obj)
    {
      // A null or non-LocationItem object is never equal.
      return obj is LocationItem && ( obj as LocationItem ).ZipCode == ZipCode;
    }

    public override string ToString()
    {
      return Name + ", " + State;
    }
  }
}
