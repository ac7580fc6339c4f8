/*
 * Builds a random grid of sound blocks and a random four-color palette, then steps through the
 * grid's columns like a sequencer. OnEnable calls Refactor, which colors the scene, fills
 * curBlocks and then instantiates matching objects, so both grids share indices. Update advances a
 * play position by curTempo each frame and maps it to a column. On each column change it plays and
 * brightens that column's active blocks, dims the previous column's and bumps phatjung's shake.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Script_PaletteManager : MonoBehaviour
{
    public palette curPalette;
    public Vector3 startPos;
    public synthrange range;
    public Vector2 tempoRange;
    public float curTempo = 100f;
    public float blockWeight = 100f;
    public AudioClip[] sounds;
    /// <summary>
    /// Indexed [column][row]; spawnBlocks mirrors it one-to-one.
    /// </summary>
    public List<List<synthblock>> curBlocks;
    public List<List<GameObject>> spawnBlocks;
    /// <summary>
    /// Play position, blockWeight units per column, wrapped to m_curMaxSize.
    /// </summary>
    float m_curPos;
    float m_curMaxSize;
    int m_maxWidth;
    int m_maxHeight;
    int m_lastNote;
    public GameObject blockPrefab;
    [Header("References")]
    public GameObject terrain;
    public GameObject camera;
    public GameObject text;
    public Script_PhatJungulate phatjung;
    
	void OnEnable ()
    {
        Application.targetFrameRate = 60;
        this.gameObject.GetComponent<Camera>().aspect = 16.0f / 9.0f;
        Refactor();
	}

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            SceneManager.LoadScene("Scene_Musical");
        }

        // Rounding makes a column span half a blockWeight either side: with blockWeight 100,
        // position 260 gives 2.6, column 3; positions past the last column's center clamp to it.
        int curBlockNote = Mathf.Clamp(Mathf.RoundToInt(m_curPos / blockWeight),0, m_maxWidth - 1);

        Vector3 newCamPos = new Vector3(spawnBlocks[curBlockNote][0].transform.position.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
        // Moves a tenth of the remaining distance each frame, so the camera eases rather than
        // jumps.
        this.gameObject.transform.position += (newCamPos - this.gameObject.transform.position) * 0.1f;

        if(m_lastNote != curBlockNote)
        {
            phatjung.shakePower += 5f;
            for(int i = 0; i < m_maxHeight; i++)
            {
                if(curBlocks[m_lastNote][i].active)
                {
                    spawnBlocks[m_lastNote][i].GetComponent<Renderer>().material.color = curPalette.cols[2] - new Color(0.2f,0.2f,0.2f,0);
                }    
            }
        }
        // Advances after the column was computed, so this frame's note comes from last frame's
        // position; the modulo wraps back to column 0.
        m_curPos+= curTempo;
        m_curPos %= m_curMaxSize;


        for(int i = 0; i < m_maxHeight; i++)
        {
            // Notes play only when the column changes, so each sounds once; with m_lastNote
            // starting at 0, column 0 stays silent until the first wrap.
            if(m_lastNote != curBlockNote)
            {
                if(curBlocks[curBlockNote][i].active)
                {
                    spawnBlocks[curBlockNote][i].GetComponent<AudioSource>().PlayOneShot(curBlocks[curBlockNote][i].sound);
                    spawnBlocks[curBlockNote][i].GetComponent<Renderer>().material.color = curPalette.cols[2] + new Color(0.3f,0.3f,0.3f);
                }
            }   
        }
        m_lastNote = curBlockNote;
    }

    public void Refactor()
    {
        // Replaces cols with four random opaque colors; indices 0 to 3 are read below and by the
        // blocks.
        curPalette.Generate(4);

        if(text != null)
            text.GetComponent<TextMesh>().color = curPalette.cols[3];
        if(terrain != null)
            terrain.GetComponent<Renderer>().material.color = curPalette.cols[1];
        if(camera != null)
            camera.GetComponent<Camera>().backgroundColor = curPalette.cols[0];
        if(phatjung != null)
            phatjung.GetComponent<SpriteRenderer>().color = curPalette.cols[1];
        // GenerateBlocks must run first: SpawnBlocks reads curBlocks and m_maxHeight.
        GenerateBlocks();
        SpawnBlocks();

        curTempo = Random.Range(tempoRange.x, tempoRange.y);
        m_curMaxSize = curBlocks.Count * blockWeight;
    }

    public void SpawnBlocks()
    {
        spawnBlocks = new List<List<GameObject>>(0);
        for(int i = 0; i < curBlocks.Count; i++)
        {
            spawnBlocks.Add(new List<GameObject>(0));
            for(int j = 0; j < curBlocks[i].Count; j++)
            {
                GameObject newblock = Instantiate(blockPrefab, startPos + new Vector3(i * 2, j,0), Quaternion.identity);
                newblock.GetComponent<Renderer>().material.color = !curBlocks[i][j].active ? curPalette.cols[2] : curPalette.cols[2] - new Color(0.2f,0.2f,0.2f,0);
                // Pitch rises with row, from 0.5 at the bottom toward, but below, 1.5.
                newblock.GetComponent<AudioSource>().pitch = 0.5f + (float)j / m_maxHeight;
                spawnBlocks[i].Add(newblock);
            }
        }
    }

    

    public void GenerateBlocks()
    {
        // Integer Random.Range excludes its upper bound, hence +1: width falls in 5..maxX and
        // height in 5..maxY.
        m_maxWidth = Random.Range(5,range.maxX+1);
        m_maxHeight = Random.Range(5, range.maxY + 1);
        curBlocks = new List<List<synthblock>>(0);
        for(int i = 0; i < m_maxWidth; i++)
        {
            curBlocks.Add(new List<synthblock>(m_maxHeight));
            for(int h = 0; h < m_maxHeight; h++)
            {
                
                // Each block is active about half the time, with a random clip.
                curBlocks[i].Add(new synthblock(Random.Range(0f,20f) > 10f, sounds[Random.Range(0,sounds.Length)]));
            }
        }
    }
}

[System.Serializable]
public class synthblock
{
    public bool active;
    public AudioClip sound;

    public synthblock(bool Active, AudioClip Sound)
    {
        active = Active;
        sound = Sound;
    }
}

[System.Serializable]
public class synthrange
{
    public int maxX;
    public int maxY;
}

[System.Serializable]
public class palette
{
    public List<Color> cols;

    public palette(Color[] colors)
    {
        cols = new List<Color>(colors);
    }
    public void Generate(int amount)
    {
        List<Color> newCols = new List<Color>(0);
        for(int i = 0; i < 4; i++)
        {
            newCols.Add(new Color(Random.Range(0f,1f)
            ,Random.Range(0f,1f)
            ,Random.Range(0f,1f),1f));
        }
        cols = newCols;
    }
}
