/*
 * Builds a random-noise Texture2D and keeps it in step with the public settings, checking on
 * enable and every frame and rebuilding only when a setting differs from the live texture. Plain
 * noise puts one random value per texel in red, then packs each texel with its right, upper and
 * upper-right wrapped neighbours. With slopeFromNoise set, the texel values are slopes of that
 * other NoiseTexture sampled at half resolution, and a subscription to its OnTextureCreated
 * recomputes them when it rebuilds. OnTextureCreated is raised after each rebuild.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class NoiseTexture : RTTexture {
	public int width = 128;
	public int height = 128;
	public TextureFormat format = TextureFormat.RGBA32;
	public bool mipmaps = false;
	public FilterMode filterMode = FilterMode.Bilinear;
	public int anisoLevel = 0;
	public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
	public float mipMapBias = 0;
	public bool binary = false;
	public NoiseTexture slopeFromNoise = null;
	private bool slopeRendered = false;
	public int zOffsetX = 49;
	public int zOffsetY = 99;
	public Texture2D texture = null;

	private bool textureBinary = false;

	public event EventHandler OnTextureCreated;

	/// <summary>
	/// The texture is returned even when null; the log is the only signal.
	/// </summary>
	public override  Texture getTexture() {
		
		if (texture == null) {
			Debug.LogError("NoiseTexture: getTexture Texture Not here yet! " + this.name);
		}
		return texture;
	}
	
	public bool recreateTexture() {
		
		bool recreate = false;
		
		TextureFormat thisFormat = this.format;
		
		// A zero width or height means "keep the current size"; with no texture yet there is no
		// size to keep, so nothing is built.
		if (!texture && (width == 0 || height == 0))
			return false;
		int thisWidth = width != 0? width: texture.width; 
		int thisHeight = height != 0? height: texture.height; 
		
		recreate = 
				!texture ||
				thisFormat != texture.format ||
				thisWidth != texture.width ||
				thisHeight != texture.height ||
				mipmaps != (texture.mipmapCount>1) ||
				this.filterMode != texture.filterMode ||
				this.anisoLevel != texture.anisoLevel ||
				this.wrapMode != texture.wrapMode ||
				this.mipMapBias != texture.mipMapBias ||
				binary != textureBinary ||
				((this.slopeFromNoise!=null)!= (this.slopeRendered))
				;
		
		
		
		
		
		if (recreate) {
			
			print("Recreating temporary Texture " + this.name);
			
			// The old texture is destroyed before the field is overwritten, so it is not left
			// allocated.
			if (texture)
				DestroyImmediate(texture);
			texture = new Texture2D(thisWidth, thisHeight, format, mipmaps);
			texture.filterMode = this.filterMode;
			texture.anisoLevel = this.anisoLevel;
			texture.wrapMode = this.wrapMode;
			texture.mipMapBias = this.mipMapBias;
			textureBinary = binary;
			// Recorded before building so the next comparison sees the choice just made and does
			// not rebuild every frame.
			slopeRendered = this.slopeFromNoise != null;
			
			if (this.slopeFromNoise) {
				CreateNoiseSlope();
				
			} else {
				CreateNoise();
				
			}
			
			// SetPixel only changes the CPU copy; Apply uploads it, and listeners are told only
			// after that.
			texture.Apply();
			if (OnTextureCreated != null) {
				OnTextureCreated(this, EventArgs.Empty);
			}
			return true;
		}
		
		return false;
	}
	
	private void CreateNoise() {
		for (int x=0; x<texture.width; x++) {
			for (int y=0; y<texture.height; y++) {
				
				// The int overload of Random.Range excludes its maximum, so binary noise is
				// exactly 0 or 1.
				float noise = binary? UnityEngine.Random.Range(0, 2): UnityEngine.Random.Range(0f, 1f);
				
				Color thisColor = new Color(noise, 0f,0f,0f);
				texture.SetPixel(x, y, thisColor);
			}
		}
		
		// Red is never changed in this pass, so reading neighbours in place is correct even after
		// they are rewritten, including wrapped reads of column 0. Example: own 0.2, right 0.7, up
		// 0.4, up-right 0.9 gives (0.2, 0.7, 0.4, 0.9).
		for (int x=0; x<texture.width; x++) {
			for (int y=0; y<texture.height; y++) {
				
				Color thisColor = new Color(texture.GetPixel(x, y).r,texture.GetPixel((x+1)%texture.width, y).r,texture.GetPixel(x, (y+1)%texture.height).r,texture.GetPixel((x+1)%texture.width, (y+1)%texture.height).r);
				texture.SetPixel(x, y, thisColor);
			}
		}
	}
	
	private void CreateNoiseSlopeUvOffset() {
		
		slopeFromNoise.recreateTexture();
		

		
		for (int x=0; x<texture.width; x++) {
			for (int y=0; y<texture.height; y++) {
				
				float noiseX0 = slopeFromNoise.texture.GetPixel(x, y).r;
				float noiseX1 = slopeFromNoise.texture.GetPixel((x+1)%slopeFromNoise.texture.width, y).r;
				float noiseY0 = slopeFromNoise.texture.GetPixel(x, y%slopeFromNoise.texture.height).r;
				
				float noiseZ0 = slopeFromNoise.texture.GetPixel(x, y).b;
				float noiseZ1 = slopeFromNoise.texture.GetPixel((x+1)%slopeFromNoise.texture.width, y).b;
				float noiseZ2 = slopeFromNoise.texture.GetPixel(x, y%slopeFromNoise.texture.height).b;
				
				
				// Scaling by 0.5 and offsetting by 0.5 maps a difference in [-1, 1] to a colour in
				// [0, 1].
				float uvX = (noiseX1-noiseX0)*.5f +.5f;
				float uvY = (noiseY0-noiseX0)*.5f +.5f;
				
				float uvZ = (noiseZ1-noiseZ0)*.5f +.5f;
				float uvW = (noiseZ2-noiseZ0)*.5f +.5f;
				
				Color thisColor = new Color(uvX, uvY, uvZ, uvW);
				texture.SetPixel(x, y, thisColor);
			}
		}

		
	}
	
	/// <summary>
	/// Unlike %, the result is never negative: mod(-1, 128) is 127, so x/2 - 1 at x = 0 wraps to
	/// the last column.
	/// </summary>
	private int mod(int x, int m) {
		int r = x%m;
		return r<0 ? r+m : r;
	}
	
	private void CreateNoiseSlope() {
		// Makes sure the source texture exists and matches its settings before it is read.
		slopeFromNoise.recreateTexture();
		
		for (int x=0; x<texture.width; x++) {
			for (int y=0; y<texture.height; y++) {
				
				
				float uvX, uvY, uvZ, uvW;
				
				
				// Each output texel maps to source texel x/2. Even x takes a central difference
				// over two source texels, halved again: x = 4 reads 1 and 3. Odd x takes a forward
				// difference: x = 5 reads 2 and 3.
				if (x%2==0) {
					float noiseX0 = slopeFromNoise.texture.GetPixel(mod(x/2 - 1, slopeFromNoise.texture.width), y/2).r;
					float noiseX1 = slopeFromNoise.texture.GetPixel(mod(x/2 + 1, slopeFromNoise.texture.width), y/2).r;
					
					uvX = (noiseX1-noiseX0)*.5f*.5f +.5f;
					
					float noiseZ0 = slopeFromNoise.texture.GetPixel(mod(x/2 - 1, slopeFromNoise.texture.width), y/2).b;
					float noiseZ1 = slopeFromNoise.texture.GetPixel(mod(x/2 + 1, slopeFromNoise.texture.width), y/2).b;
					
					uvZ = (noiseZ1-noiseZ0)*.5f*.5f +.5f;
					
				}  else {
					float noiseX0 = slopeFromNoise.texture.GetPixel(x/2, y/2).r;
					float noiseX1 = slopeFromNoise.texture.GetPixel((x/2 + 1) %slopeFromNoise.texture.width, y/2).r;
					
					uvX = (noiseX1-noiseX0)*.5f +.5f;
					
					float noiseZ0 = slopeFromNoise.texture.GetPixel(x/2, y/2).b;
					float noiseZ1 = slopeFromNoise.texture.GetPixel((x/2 + 1)%slopeFromNoise.texture.width, y/2).b;
					
					uvZ = (noiseZ1-noiseZ0)*.5f +.5f;
				}
				
				
				// The same even/odd scheme applies along y for green and alpha.
				if (y%2==0) {
					float noiseY0 = slopeFromNoise.texture.GetPixel(x/2, mod(y/2 - 1, slopeFromNoise.texture.height)).r;
					float noiseY1 = slopeFromNoise.texture.GetPixel(x/2, mod(y/2 + 1, slopeFromNoise.texture.height)).r;
					
					uvY = (noiseY1-noiseY0) *.5f *.5f +.5f;
					
					float noiseW0 = slopeFromNoise.texture.GetPixel(x/2, mod(y/2 - 1, slopeFromNoise.texture.height)).b;
					float noiseW1 = slopeFromNoise.texture.GetPixel(x/2, mod(y/2 + 1, slopeFromNoise.texture.height)).b;
					
					uvW = (noiseW1-noiseW0) * .5f * .5f +.5f;
					
				} else {
					float noiseY0 = slopeFromNoise.texture.GetPixel(x/2, y/2).r;
					float noiseY1 = slopeFromNoise.texture.GetPixel(x/2, (y/2+1)%slopeFromNoise.texture.height).r;
					
					uvY = (noiseY1-noiseY0)*.5f +.5f;
					
					float noiseW0 = slopeFromNoise.texture.GetPixel(x/2, y/2).b;
					float noiseW1 = slopeFromNoise.texture.GetPixel(x/2, (y/2+1)%slopeFromNoise.texture.height).b;
					
					uvW = (noiseW1-noiseW0) *.5f +.5f;
				}
				
				Color thisColor = new Color(uvX, uvY, uvZ, uvW);
				texture.SetPixel(x, y, thisColor);
			}
		}
		
		//wegwischen von schwachstellen
		for (int x=0; x<texture.width; x++) {
			for (int y=0; y<texture.height; y++) {
				
				Color c = texture.GetPixel(x, y);
				
				if (y%2==1) {
					float hr0 = texture.GetPixel(x, y-1).r;
					float hr1 = texture.GetPixel(x, y+1).r;
					
					c.r = (hr0 + hr1)/2;
					
					float hb0 = texture.GetPixel(x, y-1).b;
					float hb1 = texture.GetPixel(x, y+1).b;
					
					c.b = (hb0 + hb1)/2;
				}
				
				if (x%2==1) {
					float hg0 = texture.GetPixel(x-1, y).g;
					float hg1 = texture.GetPixel(x+1, y).g;
					
					c.g= (hg0 + hg1)/2;
					
					float ha0 = texture.GetPixel(x-1, y).a;
					float ha1 = texture.GetPixel(x+1, y).a;
					
					c.a = (ha0 + ha1)/2;
				}
				texture.SetPixel(x, y, c);
			}
		}
		// Removing first keeps a single subscription even though this runs on every rebuild.
		slopeFromNoise.OnTextureCreated -= OnParentNoiseCreated;
		slopeFromNoise.OnTextureCreated += OnParentNoiseCreated;
	}
	
	void OnEnable() {
		recreateTexture();
	}
	
	void OnDisable() {
		// Dropping the texture here means OnEnable finds none and builds it afresh.
		if (slopeFromNoise)
			slopeFromNoise.OnTextureCreated -= OnParentNoiseCreated;
		
		KillImmediate(ref texture);
	}
	
	
	/// <summary>
	/// Runs in edit mode as well, but costs only the settings comparison when nothing has changed.
	/// </summary>
	void Update() {
		
		recreateTexture();
	}
	
	
	/// <summary>
	/// The source rebuilt, so slopes are recomputed into the existing texture, and this texture's
	/// own listeners are told in turn.
	/// </summary>
	void OnParentNoiseCreated(object theSender, EventArgs theArgs) {
		if (texture == null) {
			Debug.LogError("NoiseTexture: OnParentNoiseCreated : Texture not yet created!!! " + this.name);
			return;
		}
		CreateNoiseSlope();
		texture.Apply();
		
		if (OnTextureCreated != null) {
			OnTextureCreated(this, EventArgs.Empty);
		}
	}
	
	
	protected override void OnDestroy() {
		
		base.OnDestroy();
		KillImmediate(ref texture);
	}
	
	

}
