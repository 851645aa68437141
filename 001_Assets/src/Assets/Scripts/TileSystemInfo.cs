/*
 * A singleton holding an inspector-editable list of named tile sets, each pairing a UI atlas with
 * a material. ToString labels an entry by its title and atlas name, or as Empty when no atlas is
 * set.
 */
using UnityEngine;
using AdvancedInspector;
using System.Collections.Generic;
[AdvancedInspector]
public class TileSystemInfo : MonoSingletone<TileSystemInfo> {

    [Inspect]
    public List<TileSet> lists = new List<TileSet>();

    [System.Serializable, Expandable]
    public class TileSet  {

          [Inspect]
          public string Title;


          [Inspect]
          public UIAtlas Atals;
 
          [Inspect]
          public Material Material;

          public override string ToString() {
              if(Atals != null) {
                  return string.Format("{0}-{1}", Title, Atals.name);
             }

              return "Empty";    
          }
    }
}
