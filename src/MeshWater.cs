/*
 * Simulates ripples on a square grid mesh through a pressure field added to each vertex's base
 * height. Start reads the mesh, derives the grid side from the vertex count, seeds a bump in the
 * middle and marks vertices over terrain higher than 3.5 as fixed. Each Update computes
 * acceleration from neighbour pressure differences, integrates damped speed, feeds speed
 * differences back into pressure, zeroes fixed vertices and writes heights to the mesh. Objects
 * tagged Ball entering the trigger press a disc into the field and are destroyed; a normal-map
 * texture can be generated, drawn and saved.
 */
using UnityEngine;
using System.IO;

public class MeshWater : MonoBehaviour
{
	public Texture2D m_NormalMap;
	public Texture2D m_NormalMapBuf;
	
	public Texture m_NormalMapOut;
	
	Mesh m_Mesh;
	
	public int m_iDimentions = 128;
	
	Vector3[] m_v3BaseVerticies;
	Vector3[] m_v3Pos;
	float[] m_fPreasure;
	Vector2[] m_v2Speed;
	Vector2[] m_v2Acceleration;

	Vector3[] m_v3Normals;

	public float m_fSpeed = 10.0f;
	public float m_fDamping = 0.4f;

	public float m_fMaxPower = 10.0f;

	float m_fDelta;

	// Use this for initialization
	void Start ()
	{ 
		m_Mesh = ( ( MeshFilter ) gameObject.GetComponent( typeof( MeshFilter ) ) ).mesh;

		m_v3BaseVerticies = m_Mesh.vertices;
		m_v3Pos = m_Mesh.vertices;

		m_v2Speed = new Vector2[ m_Mesh.vertices.Length ];
		m_v2Acceleration = new Vector2[ m_Mesh.vertices.Length ];

		// Overrides the inspector value and assumes a square grid: 16384 vertices give 128 per
		// side.
		m_iDimentions = ( int )Mathf.Sqrt( m_Mesh.vertices.Length );

		m_fPreasure = new float[ m_Mesh.vertices.Length ];

		m_v3Normals = m_Mesh.normals;

		m_bFixedVertices = new bool[ m_Mesh.vertices.Length ];

		SetPreassure( new Vector2( m_iDimentions / 2, m_iDimentions / 2 ), 3, 1.0f );

		
		// Created once the side length is known, so pixels match grid cells one to one.
		m_NormalMap = new Texture2D( m_iDimentions, m_iDimentions, TextureFormat.ARGB32, false ) ;
		m_NormalMap.wrapMode = TextureWrapMode.Repeat;

		FindFixedVertices();
	}

	public bool m_bGenerateNormaleMap;

	public GameObject Test;
    bool[] m_bFixedVertices;

	void FindFixedVertices()
	{
		Vector2 v2GridPos = new Vector2( 64, 64 ); 

		Vector3 v3Center = gameObject.transform.position + gameObject.collider.bounds.extents;

		for( int i = 0; i < m_v3BaseVerticies.Length; i++ )
		{
			// Index i maps to column i % side and row i / side, then to a point stepped back from
			// v3Center by that fraction of the collider size; with side 128, index 130 is column
			// 2, row 1.
			v2GridPos.x = i % m_iDimentions;
			v2GridPos.y = i / m_iDimentions;

			Vector2 v2NormalizedPos = new Vector2();
			v2NormalizedPos.x = v2GridPos.x / m_iDimentions;
			v2NormalizedPos.y = v2GridPos.y / m_iDimentions;

			Vector3 v3Offset = new Vector3();
			v3Offset.x = v2NormalizedPos.x * gameObject.collider.bounds.size.x;
			v3Offset.z = v2NormalizedPos.y * gameObject.collider.bounds.size.z;

			Vector3 v3Pos = v3Center - v3Offset;

			// Needs an active terrain in the scene; a null Terrain.activeTerrain throws here.
			if( Terrain.activeTerrain.SampleHeight( v3Pos ) > ( 3.5f) )
			{
				m_bFixedVertices[ i ] = true;
			}
			else
			{
				m_bFixedVertices[ i ] = false;
			}
		}
	}

	void OnGUI()
	{	
		GUI.DrawTexture( new Rect( 0, 0, m_NormalMap.width, m_NormalMap.height ), m_NormalMap, ScaleMode.ScaleToFit ); 
	}

	void GenerateNormalMap()
	{
		// These are the normals recalculated at the end of the previous Update, since this runs
		// before RecalculateNormals.
		m_v3Normals = m_Mesh.normals;

		Color[] aEmpty = new Color[ m_iDimentions * m_iDimentions ];

		int iEnd = aEmpty.Length - 1;

		int iStep = 0;

		// Pixels are filled from the last one backwards, so vertex j lands on pixel iEnd - j;
		// components in -1..1 become 0..1, so normal (0,1,0) gives r 0.5, b 1, g 0.5.
		for( int i = iEnd; i >= 0; )
		{
			for( int j = iStep; j < m_iDimentions + iStep; j++ )
			{
				aEmpty[ i ].r = ( m_v3Normals[ j ].x + 1 ) / 2;
				aEmpty[ i ].b = ( m_v3Normals[ j ].y + 1 ) / 2;
				aEmpty[ i ].g = ( m_v3Normals[ j ].z + 1 ) / 2;
				aEmpty[ i ].a = 0.5f;
				i--;
			}

			iStep += m_iDimentions;
		}

		m_NormalMap.SetPixels( aEmpty );
		m_NormalMap.Apply();
	}

	public void SetPreassure( Vector2 v2Pos, float fRadius, float preasure )
	{
		Vector2 v2Center = new Vector2();

		Vector2 v2CurrentPos = new Vector2();

		v2Center.x = v2Center.y = m_iDimentions / 2;
		v2Center = v2Pos;

		float distance;
		for( int i = 0; i < m_fPreasure.Length; i++ )
		{
			v2CurrentPos.x = i % m_iDimentions;
			v2CurrentPos.y = i / m_iDimentions;

			distance = Vector2.Distance( v2Center, v2CurrentPos );

			// Cells inside the radius are overwritten, not added to, with linear falloff: radius
			// 3, pressure 1 and distance 1.5 give 0.5; radius 0 touches nothing.
			if( distance < fRadius )
			{
				m_fPreasure[ i ] = ( 1 - distance / fRadius ) * preasure;
			}
		}
	}

	
	void Update ()
	{
		m_fDelta = Time.deltaTime;

		// Caps each step at 0.003 s, so at 60 fps the water advances slower than real time but in
		// small steps.
		if( m_fDelta > 0.003f)
		{
			m_fDelta = 0.003f;
		}

		UpdateAcceleration();
		UpdateSpeed();
		UpdatePressure();

		for( int i = 0; i < m_v3Pos.Length; i++)
		{
			// Zeroing after the update keeps fixed vertices at base height and hands neighbours
			// zero pressure next frame.
			if( m_bFixedVertices[ i ] == true )
			{
				m_v2Acceleration[ i ] =  Vector2.zero;
				m_v2Speed[ i ] = Vector2.zero;
				m_fPreasure[ i ] =  0;
			}

			m_v3Pos[ i ].y = m_v3BaseVerticies[ i ].y + m_fPreasure[ i ];
		}

		m_Mesh.vertices = m_v3Pos;

		if( m_bGenerateNormaleMap == true )
		{
			GenerateNormalMap();
			gameObject.renderer.material.SetTexture( "_BumpMap", m_NormalMap);
		}
		m_Mesh.RecalculateNormals();

		// NormalScreen must be defined as an input button; each press overwrites SavedScreen.png
		// in the data folder.
		if( Input.GetButtonDown( "NormalScreen" ) )
		{
			byte[] yourBytes = m_NormalMap.EncodeToPNG();
			
			FileStream file = new FileStream( Application.dataPath + "/SavedScreen.png", FileMode.Create );
			BinaryWriter writer = new BinaryWriter( file );
			
			writer.Write( yourBytes );
			writer.Close();
			file.Close();
		}
	}

	void UpdateAcceleration()
	{
		for( int i = 0; i < m_v2Acceleration.Length - 1; i++ )
		{
			// Leaves the x term at the end of each row unchanged rather than coupling it across
			// the row wrap.
			if( ( i + 1 ) % m_iDimentions != 0 )
			{
				m_v2Acceleration[ i ].x = ( m_fPreasure[ i ] - m_fPreasure[ i + 1 ] );
			}
			
			// Bottom-row cells have no neighbour below and keep their previous y term.
			if( i + m_iDimentions < m_v2Acceleration.Length )
			{
				m_v2Acceleration[ i ].y = ( m_fPreasure[ i ] - m_fPreasure[ i + m_iDimentions ] );
			}
		}
	}

	void UpdateSpeed()
	{
		for( int i = 0; i < m_v2Speed.Length; i++ )
		{
			m_v2Speed[ i ].x += m_v2Acceleration[ i ].x * m_fDelta * m_fSpeed;
			m_v2Speed[ i ].y += m_v2Acceleration[ i ].y * m_fDelta * m_fSpeed;

			// Scales speed by 1 - damping * delta, 0.9988 per frame with 0.4 and 0.003 s.
			m_v2Speed[ i ] -= ( m_v2Speed[ i ]* m_fDamping * m_fDelta );
		}
	}

	void UpdatePressure()
	{
		// Starts at side + 1 so the left and upper neighbours exist; at a row start, i - 1 is the
		// previous row's last cell.
		for( int i = m_iDimentions + 1; i < m_fPreasure.Length; i++ )
		{
			m_fPreasure[ i ] += ( ( m_v2Speed[ i-1 ].x - m_v2Speed[ i ].x ) +
			                      ( m_v2Speed[ i - m_iDimentions ].y - m_v2Speed[ i ].y ) ) * m_fDelta * m_fSpeed;
		}
	}

	void OnTriggerEnter( Collider other )
	{
		if( other.gameObject.tag == "Ball")
		{
			// Ball radius in grid cells: extents 0.5 against 10 with side 128 give 0.05 * 64 =
			// 3.2, and pressure 3.2 / 1.6 = 2.
			float fBallSize = other.bounds.extents.x / gameObject.collider.bounds.extents.x * m_iDimentions / 2;
			
			other.transform.parent = transform;
			
			Vector3 v3Center = gameObject.transform.position + gameObject.collider.bounds.extents;
			Vector3 v3Offset = v3Center - other.transform.position;

			Vector2 v2NormalizedPos = new Vector2();
			v2NormalizedPos.x = v3Offset.x / gameObject.collider.bounds.size.x;
			v2NormalizedPos.y = v3Offset.z / gameObject.collider.bounds.size.z;

			Vector2 v2GridPos = new Vector2();
			v2GridPos.x = v2NormalizedPos.x * m_iDimentions;
			v2GridPos.y = v2NormalizedPos.y * m_iDimentions;

			Debug.Log( fBallSize );

			float pressure = fBallSize / 1.6f;

			// Magnitudes above m_fMaxPower are replaced by -m_fMaxPower.
			if( Mathf.Abs( pressure ) > m_fMaxPower )
			{
				pressure = -m_fMaxPower;
			}

			SetPreassure( v2GridPos, fBallSize, pressure);

		
			Destroy( other.gameObject );
		}
	}
}
