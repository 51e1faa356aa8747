/*
 * Paints a mesh's vertex colors as a vertical gradient, also in edit mode. Start gets the
 * MeshFilter and allocates the color and weight arrays, so it must run before Update. Update
 * writes one interpolated color, scaled by 0.8, to each run of w consecutive vertices, h runs in
 * all.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class SkyGradient : MonoBehaviour {
	
	MeshFilter mesh_filter;	
	
	public int w = 11;
	public int h = 11;	
	
	public Color	Kolor0;
	public Color	Kolor1;
	public Color	Kolor2;
	public Color	Kolor3;
	
	public float	Waga0;
	public float	Waga1;
	public float	Waga2;
	public float	Waga3;
	
	Color[]			Kolory;
	float[]			Wagi;

	[ContextMenu("Do Start")]
	void Start() {
		mesh_filter = GetComponent<MeshFilter>();				
		mesh_filter.sharedMesh.colors = new Color[ mesh_filter.sharedMesh.vertexCount ];
		Kolory = new Color[4];
		Wagi = new float[4];
	}
	
	[ContextMenu("Do Update")]
	void Update() {
		
		Color[] colors = mesh_filter.sharedMesh.colors;
		
		int index = 0;

	  	Kolory[0] = Kolor0;
		Kolory[1] = Kolor1;
		Kolory[2] = Kolor2;
		Kolory[3] = Kolor3;

		Wagi[0] = Waga0;
		Wagi[1] = Waga1;
		Wagi[2] = Waga2;
		Wagi[3] = Waga3;

		float Waga = 0.0f;

		if ( colors != null ) {
			if ( colors.Length > 0 ) {

				for ( int y = 0; y != h; y++ ) {
					
					Waga = 0.99f - (float)y / (float)h;
					
					int indexKolorow = 0;
					int r;
					
					// With h = 11 and weights 0, 0.33, 0.66, 1, row 5 has Waga ≈ 0.535, which only
					// segment r = 1 strictly encloses, giving frac ≈ 0.62; if no segment matches,
					// r stays 0.
					for ( r=0 ; r!=Kolory.Length-1 ; r++ )
					{
						if ( Waga > Wagi[r] && Waga < Wagi[r+1] )
						{
							indexKolorow = r;
						}
					}

					float frac = (Waga - Wagi[indexKolorow])/(Wagi[indexKolorow+1]-Wagi[indexKolorow]);

					Color kolor = Color.Lerp(Kolory[indexKolorow], Kolory[indexKolorow+1], frac);
					
					for ( int x = 0; x != w; x++ ) {
						colors[ index ] = kolor*0.8f;
						index++;
						// Clamping keeps writes in range when w*h exceeds the vertex count; any
						// surplus colors overwrite the last vertex.
						index = Mathf.Clamp(index, 0, colors.Length-1);
					}
				}
			}
			
			mesh_filter.sharedMesh.colors = new Color[ mesh_filter.sharedMesh.vertexCount ];;
		}
		
		mesh_filter.sharedMesh.colors = colors;
	}
}
