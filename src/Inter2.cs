/*
 * Two plain data holders: an integer x/y pair with a shared static zero instance, and a material
 * paired with an availability flag.
 */
using UnityEngine;

public class Inter2{
    public int x;
    public int y;
    public Inter2(int x, int y){
        this.x = x;
        this.y = y;
    }
	public static Inter2 Zero = new Inter2(0,0);
}

public class MaterialAvailable{
    public Material Material;
    public bool Available;
    public MaterialAvailable(Material mat, bool avail){
        Material = mat;
        Available = avail;
    }
}
