/*
 * Turns left clicks on the board into tile selections. Update raycasts from the camera, reads grid
 * coordinates out of a hit collider named like "Tile_x|y", loads that tile's data through
 * Main.GetDataFromFile, fills CurrentTileInformation and the info panel, then hands over to
 * SelectObject. SelectObject toggles the tile: a tile whose MeshRenderer is already on gets
 * deselected, otherwise it is highlighted and, depending on its type, related tiles are
 * highlighted with it. Every highlight is recorded in the static selectedTiles table under an
 * "x|y" key, which DeselectEverything walks to undo all visuals. A click that hits nothing clears
 * every selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static CurrentTileInformation;
using static Main;

/// <summary>
/// Script zur Verwaltung der Maus. Wird für die Angeklickten Tiles benutzt
/// </summary>
public class MouseManager : MonoBehaviour
{
    /// <summary>
    /// Holds the clicked tile only while SelectObject runs; ClearSelection sets it back to null
    /// afterwards.
    /// </summary>
    private GameObject selectedObject = null;
    private GameObject oldHitObject = null;

    public Camera myCam;
    public bool selected = false;

    public Image selectedTileImage;
    public List<Sprite> TileIcons = new List<Sprite>();

    public Text selectedTileType;
    public Text selectedTileXpos;
    public Text selectedTileYpos;
    /// <summary>
    /// Static, so every MouseManager shares one table. Keys are "x|y" strings and values are
    /// SelectedTile entries; string keys let int coordinates and whole-number floats (3f prints as
    /// "3") land on the same entry.
    /// </summary>
    public static Hashtable selectedTiles = new Hashtable();

    public Material standartSelectionMat;
    public Material lumerjackSelectionMat;
    public Material productionTileSelectionMat;
    /// <summary>
    /// Type of the last clicked tile. SelectObject branches on this field rather than on its Tile
    /// parameter, so it must be set before SelectObject is called.
    /// </summary>
    public int tileType;

    public RectTransform topMenuRect;

    SideMenu sideMenu;
    TradingSystem tradingSystem;
    CurrentTileInformation currentTileInformation;
    Main main;

    public int selectedTilesListLength;

    void Start()
    {
        // The side menu is looked up by the GameObject name "SideBar"; TradingSystem,
        // CurrentTileInformation and Main must sit on the same GameObject as this script.
        sideMenu = GameObject.Find("SideBar").GetComponent<SideMenu>();
        tradingSystem = gameObject.GetComponent<TradingSystem>();
        currentTileInformation = gameObject.GetComponent<CurrentTileInformation>();
        main = gameObject.GetComponent<Main>();
        fingerID = 0;
    }


    /// <summary>
    /// Pointer id passed to IsPointerOverGameObject; it stays -1 until Start sets it to 0.
    /// </summary>
    private int fingerID = -1;
    void Update()
    {
        //Mausklick
        //prüft ob SideMenu, TradingSystem und TouchEvent States deaktiviert sind
        if (Input.GetMouseButtonDown(0) && sideMenu.active == false && tradingSystem.tradingSystemContainer.activeSelf == false && EventSystem.current.IsPointerOverGameObject(fingerID) == false)
        {

            RaycastHit hit;
            Ray ray = myCam.ScreenPointToRay(Input.mousePosition);

            // Raycast von Mausposition
            if (Physics.Raycast(ray, out hit))
            {

                GameObject hitObject = hit.transform.gameObject;

                //prüft ob Kachel geklickt wurde
                if (hit.collider.name.Substring(0, 4) == "Tile")
                {

                    // erhält x und y werte aus aktuell angeklickten Tile
                    string xPosOriginal = hit.collider.name.Substring(hit.collider.name.IndexOf("_") + 1, hit.collider.name.IndexOf("|") - hit.collider.name.IndexOf("_") - 1);
                    // Example: for "Tile_12|7", "_" is at index 4 and "|" at index 7, so x =
                    // Substring(5, 7-4-1) = "12" and y = Substring(8, 9-7-1) = "7".
                    string yPosOriginal = hit.collider.name.Substring(hit.collider.name.IndexOf("|") + 1, hit.collider.name.Length - hit.collider.name.IndexOf("|") - 1);

                    // Tiles listed in Main.currentlySwappingTileNames are ignored, so a click on
                    // one changes neither the panel nor the selection.
                    if (!main.currentlySwappingTileNames.Contains(xPosOriginal + "|" + yPosOriginal))
                    {
                        //Übertrag von x und y Positionen
                        selectedTileXpos.text = xPosOriginal;
                        selectedTileYpos.text = yPosOriginal;

                        currentTileInformation.SetX(Convert.ToInt32(xPosOriginal));
                        currentTileInformation.SetY(Convert.ToInt32(yPosOriginal));

                        Tile current = Main.GetDataFromFile(currentTileInformation.GetX(), currentTileInformation.GetY());
                        currentTileInformation.SetTileType(current.tileType);
                        currentTileInformation.SetBuildType(current.buildType);
                        currentTileInformation.SetRotation(current.rotation);
                        currentTileInformation.SetInfo(current.info);

                        
                        Main.sideMenu.SidemenuOverlay();
                        Main.sideMenu.SetIconInformation();

                        Tile myTile = Main.GetDataFromFile(Convert.ToInt32(xPosOriginal), Convert.ToInt32(yPosOriginal));

                        tileType = myTile.tileType;

                        //Set tile details in info panel
                        selectedTileType.text = Convert.ToString((Main.TileType)myTile.tileType);
                        // Icons are indexed by tile type minus one, so tile types are taken to
                        // start at 1; type 3 shows TileIcons[2].
                        selectedTileImage.sprite = TileIcons[myTile.tileType - 1];
                        //make selection
                        SelectObject(hitObject, Convert.ToInt32(xPosOriginal), Convert.ToInt32(yPosOriginal), current);
                    }
                }
            }
            else
            {
                // Reached when the ray hits no collider at all, meaning a click on empty space.
                ClearSelection();

                if (EventSystem.current.IsPointerOverGameObject(fingerID) == false)
                {             
                    DeselectEverything();
                }
            }
        }

        // Mirrors the table size into a public field on every frame.
        selectedTilesListLength = selectedTiles.Count;
    }

    /// <summary>
    /// Funktion für standartmäßige Selektion.
    /// Wird z.B. für den Holzfäller und Produktionsbauten insofern benötigt, dass die Baurohstoffe blau markiert werden sollen.
    /// 
    /// <para>Parameter aktuelles Objekt, Tile x-Pos, Tile y-Pos, aktuell angeklicktes Tile Information </para>
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="currentTile"></param>
    void SelectObject(GameObject obj, int x, int y, Tile currentTile)
    {
        selectedObject = obj;

        if (selectedObject != null)
        {
            // The tile's own MeshRenderer doubles as its selected flag: on means highlighted with
            // child 0 hidden, off means plain with child 0 shown. An enabled renderer therefore
            // makes this click a deselect.
            if (selectedObject.GetComponent<MeshRenderer>().enabled == true)
            {
                //Wenn die Lumberjack, also die Holzfäller selektiert werden dann alle bisher Selektierten Tiles mit Typ Lumberjack und ProductionTile deselektieren und Selection aufheben
                if (tileType == (int)Main.TileType.ProductionTile || tileType == (int)Main.TileType.Lumberjack )
                {

                    // Entries are collected first and removed in a second loop, because removing
                    // from a Hashtable while enumerating it throws.
                    List<SelectedTile> removeList = new List<SelectedTile>();

                    foreach (DictionaryEntry tile in selectedTiles)
                    {
                        SelectedTile givenTile = (SelectedTile)tile.Value;
                        // Removes every lumberjack and production highlight in the table, not only
                        // those that belong to this tile. Port highlights are stored as
                        // productionTileSelection too, so they are cleared here as well.
                        if (givenTile.selectionType == SelectedTile.SelectionType.treeLumberjackSelection)
                        {
                            removeList.Add(givenTile);
                        }
                        else if (givenTile.selectionType == SelectedTile.SelectionType.productionTileSelection)
                        {
                            removeList.Add(givenTile);
                        }
                    }

                    foreach (SelectedTile tile in removeList)
                    {
                        tile.selectedGameObject.GetComponent<MeshRenderer>().enabled = false;
                        tile.selectedGameObject.transform.GetChild(0).gameObject.SetActive(true);
                        selectedTiles.Remove(tile.x + "|" + tile.y);
                    }

                    selectedObject.GetComponent<MeshRenderer>().enabled = false;
                    selectedObject.transform.GetChild(0).gameObject.SetActive(true);
                    // The clicked tile's own entry is dropped too, after its visuals are reset.
                    selectedTiles.Remove(x + "|" + y);

                }

                //Selection aufheben
                else
                {
                    selectedObject.GetComponent<MeshRenderer>().enabled = false;
                    selectedObject.transform.GetChild(0).gameObject.SetActive(true);
                    selectedTiles.Remove(x + "|" + y);
                }
            } else
            {
                //Wenn ein Holzfäller angeklickt wird dann die aktuellen Baurohstoffe noch mitselektieren
                if (tileType == (int)Main.TileType.Lumberjack)
                {
                    int buildType = GetDataFromFile(x, y).buildType;
                    // Collects colliders inside a vertical capsule from height -5 to 5, with
                    // radius Main.spaceMultiplier, around the tile's world position (x *
                    // spaceMultiplier, y * spaceMultiplier), filtered by layer mask 8192. With
                    // spaceMultiplier 2, tile (3,4) is tested around (6, 8).
                    Collider[] colliders = Physics.OverlapCapsule(new Vector3(x * Main.spaceMultiplier, -5, y * Main.spaceMultiplier), new Vector3(x * Main.spaceMultiplier, 5, y * Main.spaceMultiplier), Main.spaceMultiplier, 8192);

                    foreach (Collider cl in colliders)
                    {
                        // The clicked tile also lies inside the capsule; it is skipped by collider
                        // name so that it keeps the standard highlight applied below.
                        if (cl.name.Contains("Tile") && cl.name != selectedObject.GetComponent<Collider>().name)
                        {
                            //Tiles die gerade getauscht werden nicht mitselektieren
                            Animator tileAnimator = cl.transform.GetChild(0).GetComponent<Animator>();
                            // Tiles whose first animator layer is in the TileSwapIn or TileSwapOut
                            // state are left alone while they move.
                            if (!tileAnimator.GetCurrentAnimatorStateInfo(0).IsName("TileSwapIn") && !tileAnimator.GetCurrentAnimatorStateInfo(0).IsName("TileSwapOut"))
                            {
                                string xPos = cl.name.Substring(cl.name.IndexOf("_") + 1, cl.name.IndexOf("|") - cl.name.IndexOf("_") - 1);
                                string yPos = cl.name.Substring(cl.name.IndexOf("|") + 1, cl.name.Length - cl.name.IndexOf("|") - 1);

                                int type = GetDataFromFile(Convert.ToInt32(xPos), Convert.ToInt32(yPos)).tileType;

                                if (type == (int)Main.TileType.Tree || type == (int)Main.TileType.RecyclingMaterial)
                                {
                                    cl.GetComponent<MeshRenderer>().material = lumerjackSelectionMat;
                                    cl.GetComponent<MeshRenderer>().enabled = true;
                                    cl.transform.GetChild(0).gameObject.SetActive(false);

                                    // Hashtable.Add throws on a duplicate key, so an existing
                                    // entry is overwritten instead.
                                    if (selectedTiles.ContainsKey(xPos + "|" + yPos))
                                    {
                                        selectedTiles[xPos + "|" + yPos] = new SelectedTile(Convert.ToInt32(xPos), Convert.ToInt32(yPos), SelectedTile.SelectionType.treeLumberjackSelection, cl.gameObject);
                                    }
                                    else
                                    {
                                        selectedTiles.Add(xPos + "|" + yPos, new SelectedTile(Convert.ToInt32(xPos), Convert.ToInt32(yPos), SelectedTile.SelectionType.treeLumberjackSelection, cl.gameObject));
                                    }
                                }
                            }
                        }
                    }
                }

                //Wenn ein ProductionTile angeklickt wird dann die ProductionTiles des Parents mitselektieren
                if (tileType == (int)Main.TileType.ProductionTile)
                {
                    // The search range comes from StorageCollectingRange indexed by the clicked
                    // tile's buildType; every returned position is found by its "Tile_x|y" name
                    // and highlighted.
                    foreach (Vector2 v in main.GetProductionTiles(x, y, Main.StorageCollectingRange[currentTile.buildType], Main.PathRecursionType.ProductionTiles))
                    {
                        // GameObject.Find only matches because whole-number floats print without
                        // decimals, giving names like "Tile_4|2".
                        GameObject tile = GameObject.Find("Tile_" + v.x + "|" + v.y);
                        tile.GetComponent<MeshRenderer>().material = productionTileSelectionMat;
                        tile.GetComponent<MeshRenderer>().enabled = true;
                        tile.transform.GetChild(0).gameObject.SetActive(false);

                        if (selectedTiles.ContainsKey(v.x + "|" + v.y))
                        {
                            selectedTiles[v.x + "|" + v.y] = new SelectedTile((int)v.x, (int)v.y, SelectedTile.SelectionType.productionTileSelection, tile);
                        }
                        else
                        {
                            selectedTiles.Add(v.x + "|" + v.y, new SelectedTile((int)v.x, (int)v.y, SelectedTile.SelectionType.productionTileSelection, tile));
                        }

                    }
                }

                //Wenn ein Hafen angeklickt wird dann die ProductionTiles/Storageblöcke des Parents mitselektieren
                if (tileType == (int)Main.TileType.Port)
                {
                    // Ports use PortCollectingRange and the Storage recursion mode but share the
                    // production material and selection type, so they are cleared together with
                    // production highlights.
                    foreach (Vector2 v in main.GetProductionTiles(x, y, Main.PortCollectingRange[currentTile.buildType], Main.PathRecursionType.Storage))
                    {
                        GameObject tile = GameObject.Find("Tile_" + v.x + "|" + v.y);
                        tile.GetComponent<MeshRenderer>().material = productionTileSelectionMat;
                        tile.GetComponent<MeshRenderer>().enabled = true;
                        tile.transform.GetChild(0).gameObject.SetActive(false);

                        if (selectedTiles.ContainsKey(v.x + "|" + v.y))
                        {
                            selectedTiles[v.x + "|" + v.y] = new SelectedTile((int)v.x, (int)v.y, SelectedTile.SelectionType.productionTileSelection, tile);
                        }
                        else
                        {
                            selectedTiles.Add(v.x + "|" + v.y, new SelectedTile((int)v.x, (int)v.y, SelectedTile.SelectionType.productionTileSelection, tile));
                        }

                    }
                }

                //anzeigen der Selektierung und Material
                selectedObject.GetComponent<MeshRenderer>().enabled = true;
                selectedObject.transform.GetChild(0).gameObject.SetActive(false); // child 0: blue outline tiles
                // The clicked tile is written to the table last, so any entry for it added by the
                // neighbour passes above ends up as standartSelection.
                selectedObject.GetComponent<MeshRenderer>().material = standartSelectionMat;
                
                //check ob die Selektierung bereits existiert
                if (selectedTiles.ContainsKey(x + "|" + y))
                {
                    selectedTiles[x + "|" + y] = new SelectedTile(x, y, SelectedTile.SelectionType.standartSelection, selectedObject);
                }
                else
                {
                    selectedTiles.Add(x + "|" + y, new SelectedTile(x, y, SelectedTile.SelectionType.standartSelection, selectedObject));
                }
            }

            // Selection aufheben
            ClearSelection();
        }
    }

    /// <summary>
    /// Funktion für die Aufhebung der Selektierung
    /// </summary>
    void ClearSelection()
    {
        // Only drops the reference. Highlights and selectedTiles stay untouched; use
        // DeselectEverything to reset those.
        selectedObject = null;
    }

    /// <summary>
    /// Funktion für das Deselektieren aller Tiles 
    /// </summary>
    public void DeselectEverything()
    {
        // Restores every recorded tile to its plain look (renderer off, child 0 on) and empties
        // the table only after the loop, because a Hashtable cannot change while it is being
        // enumerated.
        foreach (DictionaryEntry tile in selectedTiles)
        {
            ((SelectedTile)tile.Value).selectedGameObject.GetComponent<MeshRenderer>().enabled = false;
            ((SelectedTile)tile.Value).selectedGameObject.transform.GetChild(0).gameObject.SetActive(true);
        }
        selectedTiles.Clear();
    }

    /// <summary>
    /// Funktion für das updaten der aktuellen Tileinformationen
    /// 
    /// <para>Parameter pos X und pos Y</para>
    /// </summary>
    /// <param name="xPos"></param>
    /// <param name="yPos"></param>
    public void UpdateGeneralInformation(int xPos, int yPos)
    {
        // Refreshes the info panel for any tile from its saved data, using the same type-to-icon
        // mapping as a click, without touching the selection.
        Tile myTile = Main.GetDataFromFile(xPos, yPos);
        tileType = myTile.tileType;

        //Set tile details in info panel
        selectedTileType.text = Convert.ToString((Main.TileType)myTile.tileType);
        selectedTileImage.sprite = TileIcons[myTile.tileType - 1];
    }
}
