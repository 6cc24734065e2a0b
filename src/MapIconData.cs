/*
 * Holds what a map icon needs: an image name, a location, an optional object, and a size, offset
 * and sorting order with defaults.
 */
using UnityEngine;

namespace Archmage {
public class MapIconData {

  public string imageName;
  public Location location;
  public GameObject gameobject;
  public Vector3 size = Vector3.one;
  public Vector3 offset = Vector3.zero;
  public int sortingOrder = 3;
    
  public MapIconData () {}
  public MapIconData(string imageName, Location location, Vector3? size = null, Vector3? offset = null) {
    this.imageName = imageName;
    // Stores the location's top-level location, not the one passed in.
    this.location = location.GetTopLevelLocation();
    this.size = size ?? Vector3.one;
    this.offset = offset ?? Vector3.zero;
  }
}
}
