/*
 * Draws a 10×10 pixel square in the top-left corner that alternates between black on even frames
 * and dark grey on odd frames, giving a per-frame visual marker. The two textures are rebuilt only
 * when the requested size changes. restart reloads the scene at build index 0.
 */
using UnityEngine;
using MinoVan;
using UnityEngine.SceneManagement;

public class PF_Record : MonoBehaviour
{
    Texture2D tex0;
    Texture2D tex1;
    int blockSize;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// blockSize starts at 0, so the first call with 10 builds both textures. A size of 0 leaves
    /// the previous textures, or none, in place.
    /// </summary>
    void checkTexture(int size){
        if (size != blockSize){
            blockSize = size;
            if (blockSize != 0){
                tex0 = new Texture2D(blockSize,blockSize,TextureFormat.ARGB32,false);
                tex1 = new Texture2D(blockSize,blockSize,TextureFormat.ARGB32,false);
                for (int i = 0; i < blockSize ; i++){
                    for (int j = 0; j < blockSize ; j++){
                        tex0.SetPixel(i,j,Color.black);
                        tex1.SetPixel(i,j,new Color(0.13f,0.13f,0.13f,1f));
                    }
                }
                // Apply uploads the SetPixel changes to the GPU, and without it the textures would
                // not show the colours.
                tex0.Apply();
                tex1.Apply();
            }
        }
    }
    void OnGUI()
    {
        int size = 10;
        checkTexture(size);
        // OnGUI can run several times in one frame, and since frameCount is the same each time,
        // every pass draws the same texture.
        if (Time.frameCount % 2 == 0){
            GUI.DrawTexture(new Rect(0,0,size,size),tex0);    
        }
        else{
            GUI.DrawTexture(new Rect(0,0,size,size),tex1);
        }
    }

    public void restart()
    {
        SceneManager.LoadScene(0);
    }
}
