/*
 * Draws glowing line skeletons after the camera renders, using immediate-mode GL lines. For each
 * creature it joins that creature's stars on the star map with a fixed bone layout. It then draws
 * the same layout between the creature's own particles when its alpha is above 0.4. When the
 * creature has faded, it instead draws a shared table of random lines between particles of faded
 * creatures. Start seeds that table, and each time the switch interval passes, one row per faded
 * creature is rewritten; alphas and mapSelectedID are read from public fields every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkeletalLines : MonoBehaviour {

    public RadiationGame radGame;
    public RadiationAnimal[] animals;
    public Shader shader;
    Material lineMaterial;
    public Color lineColor;
    public Color selectedColor = Color.red;
    /// <summary>
    /// Per-creature line strength, one entry per creature, created zeroed in Start; it sets line
    /// alpha and decides whether a creature shows its skeleton (above 0.4) or tangled lines.
    /// </summary>
    public float[] alphas;
    /// <summary>
    /// Seconds between rewrites of random rows, measured from newBoneResetTime in OnPostRender.
    /// </summary>
    public float newBoneSwitchTime = 0.3f;
    public float newBoneResetTime = -1f;
    public int randomBoneCount = 16;
    /// <summary>
    /// Table of random lines, each row holding start creature, start particle, end creature and end
    /// particle; there are randomBoneCount rows per creature, e.g. 3 creatures and 16 give 48 rows.
    /// </summary>
    public int[,] randomBones;
    /// <summary>
    /// Indices of creatures that currently count as faded and may serve as endpoints of random
    /// lines; it starts with every creature in it.
    /// </summary>
    public List<int> tangledAnimals;
    /// <summary>
    /// Creature index drawn in selectedColor on the star map; -1 matches no creature.
    /// </summary>
    public int mapSelectedID = -1;
    public StarMap starMap;

    void Start()
    {
        lineMaterial = new Material(shader);
        randomBones = new int[radGame.animals.Length * randomBoneCount, 4];
        animals = new RadiationAnimal[radGame.animals.Length];
        for (int i = 0; i < animals.Length ; i++)
        {
            // Caches each creature's RadiationAnimal component so drawing can read particle
            // positions directly.
            animals[i] = radGame.animals[i].GetComponent<RadiationAnimal>();
            for (int j = 0; j < randomBoneCount; j++)
            {
                randomBones[i * randomBoneCount + j, 0] = Random.Range(0, animals.Length);
                randomBones[i * randomBoneCount + j, 1] = Random.Range(0, animals[i].particles.Length);
                randomBones[i * randomBoneCount + j, 2] = Random.Range(0, animals.Length);
                randomBones[i * randomBoneCount + j, 3] = Random.Range(0, animals[i].particles.Length);
            }
        }
        alphas = new float[animals.Length];
        tangledAnimals = new List<int>();
        for (int a = 0; a < animals.Length; a++)
        {
            tangledAnimals.Add(a);
        }
        // Starts the switch timer, so the first random rewrite comes one interval after Start.
        newBoneResetTime = Time.time;
    }

    /// <summary>
    /// Unity calls this after the camera has rendered, so the script must sit on a camera and the
    /// lines are drawn after the frame's scene.
    /// </summary>
    void OnPostRender()
    {
        if (radGame.gameObject.activeSelf)
        {
            // Computed once per frame so every faded creature in this frame sees the same
            // decision; the timer is reset only after the loop.
            bool selectNewRandomParticle = Time.time - newBoneResetTime > newBoneSwitchTime;

            GL.PushMatrix();
            lineMaterial.SetPass(0);
            // GL.LINES consumes vertices in pairs; each Draw helper emits exactly two vertices or
            // none, which keeps the pairs aligned.
            GL.Begin(GL.LINES);

            var animalCount = animals.Length;
            for (int i = 0; i < animalCount; i++)
            {
                var animal = animals[i];

                // Alpha proportional to animal's energy
                Color finalColor = new Color(lineColor.r, lineColor.g, lineColor.b, alphas[i] * 0.5f);

                //=== Selected animal on the starmap?
                if (i == mapSelectedID)
                {
                    // The selected creature uses three times its alpha instead of half, e.g. alpha
                    // 0.2 gives 0.6 here against 0.1 for the others.
                    GL.Color (new Color(selectedColor.r, selectedColor.g, selectedColor.b, alphas[i] * 3f));
                }
                else
                {
                    GL.Color(finalColor);
                }

                //=== Line between stars in StarMap (simplified skeleton)
                DrawMapBone(i, 0, 1);
                DrawMapBone(i, 1, 2);
                DrawMapBone(i, 2, 3);
                DrawMapBone(i, 3, 4);
                DrawMapBone(i, 2, 5);
                DrawMapBone(i, 5, 6);
                DrawMapBone(i, 6, 7);
                DrawMapBone(i, 2, 8);
                DrawMapBone(i, 8, 9);
                DrawMapBone(i, 9, 10);
                DrawMapBone(i, 0, 11);
                DrawMapBone(i, 11, 12);
                DrawMapBone(i, 12, 13);
                DrawMapBone(i, 0, 14);
                DrawMapBone(i, 14, 15);
                DrawMapBone(i, 15, 16);

                // Restores the normal color, because the selected creature's map bones may have
                // switched it.
                GL.Color(finalColor);

                //=== Animal alive?
                if (alphas[i] > 0.4f)
                {

                    //=== If it was previously < 0.5 alpha (because it was needed for random attempts)
                    // remove it from the 'tangledAnimals' list, since it's showing fine animal skeleton
                    if (tangledAnimals.Contains(i))
                    {
                        tangledAnimals.Remove(i);
                    }

                    //=== Bones of a visible animal
                    DrawAnimalBone(i, 0, i, 1);
                    DrawAnimalBone(i, 1, i, 2);
                    DrawAnimalBone(i, 2, i, 3);
                    DrawAnimalBone(i, 3, i, 4);
                    DrawAnimalBone(i, 2, i, 5);
                    DrawAnimalBone(i, 5, i, 6);
                    DrawAnimalBone(i, 6, i, 7);
                    DrawAnimalBone(i, 2, i, 8);
                    DrawAnimalBone(i, 8, i, 9);
                    DrawAnimalBone(i, 9, i, 10);
                    DrawAnimalBone(i, 0, i, 11);
                    DrawAnimalBone(i, 11, i, 12);
                    DrawAnimalBone(i, 12, i, 13);
                    DrawAnimalBone(i, 0, i, 14);
                    DrawAnimalBone(i, 14, i, 15);
                    DrawAnimalBone(i, 15, i, 16);
                }
                else
                {
                    //=== Chaotic lines

                    //Add the 'loner' to list and search for random bone
                    
                    //Remember this animal as a 'loner' for first time
                    if (!tangledAnimals.Contains(i))
                    {
                        tangledAnimals.Add(i);
                    }

                    //=== Set another random bone for next chaotic line
                    if (selectNewRandomParticle && tangledAnimals.Count > 0)
                    {
                        // Overwrites one row anywhere in the table with endpoints taken only from
                        // faded creatures, so tangled lines gradually join just the faded ones;
                        // with several faded creatures, several rows change in the same frame.
                        int index = Random.Range(0, radGame.animals.Length * randomBoneCount);
                        int firstAnimal = Random.Range(0, tangledAnimals.Count);
                        int secondAnimal = Random.Range(0, tangledAnimals.Count);
                        randomBones[index, 0] = tangledAnimals[firstAnimal];
                        randomBones[index, 1] = Random.Range(0, animal.particles.Length);
                        randomBones[index, 2] = tangledAnimals[secondAnimal];
                        randomBones[index, 3] = Random.Range(0, animal.particles.Length);
                    }

                    //Render all random bones
                    for (int r = 0; r < randomBones.GetLength(0); r++)
                    {
                        DrawAnimalBone(randomBones[r, 0], randomBones[r, 1], randomBones[r, 2], randomBones[r, 3]);
                    }
                }
            }
            GL.End();
            GL.PopMatrix();

            //Reset timer for the new random bone
            if (selectNewRandomParticle)
            {
                newBoneResetTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Emits one line from a particle of one creature to a particle of any creature, using the
    /// particles' current positions.
    /// </summary>
    void DrawAnimalBone(int startAnimalID, int startID, int endAnimalID, int endID)
    {
        Vector3 startPos = animals[startAnimalID].particles[startID].position;
        GL.Vertex3(startPos.x, startPos.y, startPos.z);
        Vector3 endPos = animals[endAnimalID].particles[endID].position;
        GL.Vertex3(endPos.x, endPos.y, endPos.z);
    }

    /// <summary>
    /// Star map stars are stored flat, one block per creature sized by the first creature's
    /// particle count; e.g. with 17 particles, creature 2 point 5 is star 39. Nothing is emitted
    /// while the star map is inactive.
    /// </summary>
    void DrawMapBone(int animalID, int startID, int endID)
    {
        if (starMap.gameObject.activeSelf)
        {
            Vector3 startPos = starMap.stars[animalID * animals[0].particles.Length + startID].position;
            GL.Vertex3(startPos.x, startPos.y, startPos.z);
            Vector3 endPos = starMap.stars[animalID * animals[0].particles.Length + endID].position;
            GL.Vertex3(endPos.x, endPos.y, endPos.z);
        }
    }
}
