/*
 * Builds one randomly generated reasoning puzzle per call and fills the on-screen holders with it.
 * CreatQuestion draws random index lists and switches, destroys the old children of the nine-cell,
 * four-cell and answer holders, then branches on mode. In the 3x3 figure modes, cells 0-7 go into
 * NineBoxes, while cell 8, the solution, is parented to AnswerBoxes[answernumber]. The other
 * answer slots get distractors, each redrawn until its key is not in a list seeded with the
 * solution's key. Number modes write text holders and ChoiceTexts instead, with the solution at
 * ChoiceTexts index foldscaleposition1[0].
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class NonverbalMatrices : MonoBehaviour
{
    /// <summary>
    /// mode selects the puzzle kind. Modes 1-21 build a 3x3 figure matrix, 22 a four-box frame
    /// analogy, and 23-27 number puzzles shown as text. Any other value falls into the empty
    /// default branch, so the call only clears the holders and selects the nine-box group. The
    /// method writes the fields tilecolor, tiletexture and rotatescale, which keep their last
    /// values after it returns.
    /// </summary>
    private void CreatQuestion(int mode)//创建题目
    {
        // Each list holds indices into one asset array and is read position by position
        // (picposition[0], picposition[1], ...), so one puzzle rule is drawn with different
        // pictures or colors on each call. Several modes read deep into these lists. Mode 6 reads
        // picposition up to index 8 and mode 19 reads picframeposition up to index 3, so the asset
        // arrays must be at least that long.
        List<int> picposition = Global.CreatRandomList(picelements.Length, picelements.Length);
        List<int> colorposition = Global.CreatRandomList(colorstore.Length, colorstore.Length);
        List<int> picframeposition = Global.CreatRandomList(picframe.Length, picframe.Length);
        List<int> lineframecolorposition = Global.CreatRandomList(lineframecolorstore.Length, lineframecolorstore.Length);
        List<int> comparecolorposition = Global.CreatRandomList(comparecolorstore.Length, comparecolorstore.Length);
        List<int> picrotateposition = Global.CreatRandomList(picrotate.Length, picrotate.Length);
        // foldscaleposition1 and foldscaleposition2 are four-entry index lists used far beyond
        // folding. Mode 3 reads them as foldsize indices. Mode 14 reads them as starting tile bits
        // and flip positions, and modes 15 and 16 read them as rule selectors. Modes 23-27 take
        // foldscaleposition1[0] as the ChoiceTexts slot that holds the correct number.
        List<int> foldscaleposition1 = Global.CreatRandomList(4, 4);
        List<int> foldscaleposition2 = Global.CreatRandomList(4, 4);

        // Integer Random.Range excludes its upper bound, so trans1 is 0-5, trans2 is 0 or 1 and
        // answernumber is 0-5. trans1 and trans2 switch between variants of a mode's rule.
        // answernumber is the AnswerBoxes slot that receives the solution cell, so AnswerBoxes
        // needs at least six entries.
        int trans1 = Random.Range(0, 6);
        int trans2 = Random.Range(0, 2);
        int answernumber = Random.Range(0, 6);
        // Nine random index values used as extra offsets. Mode 4 takes entry 0 as one fixed cell
        // to combine regions with. Mode 20 takes entry j as the starting position of marker j.
        // Mode 21 reduces every entry mod 3 to seed the table symbols.
        List<int> modeoutcomeposition = Global.CreatRandomList(5 + 4, 5 + 4);
        // Several modes store the Element drawn into the solution cell in centerelement1 and, for
        // the two-layer modes, in centerelement2.
        Element centerelement1 = new Element();
        Element centerelement2 = new Element();
        Element centerelement3 = new Element();
        Element centerelement4 = new Element();

        // resultequal collects the string keys of options already placed. It is seeded with the
        // solution's key, so distractor loops can redraw until they produce a key not yet in it.
        // Several modes build correctresult from the index choices used for cell 8, in the same
        // format the distractor keys use.
        List<string> resultequal = new List<string>();
        string correctresult = string.Empty;


        // Removes every previous puzzle cell before drawing. GetComponentsInChildren also returns
        // the holder's own Transform, which is skipped so only descendants are destroyed.
        // Destroying a child also destroys its descendants, and Unity's overloaded == makes those
        // already destroyed entries compare equal to null, hence the null test. DestroyImmediate
        // removes them at once, so the old objects are gone before new ones are parented in this
        // same call.
        for (int i = 0; i < NineBoxes.Length; i++)
        {
            Transform[] appendtransforms = NineBoxes[i].GetComponentsInChildren<Transform>();

            for (int j = 0; j < appendtransforms.Length; j++)
            {
                if (appendtransforms[j] != NineBoxes[i] && appendtransforms[j] != null)
                {
                    DestroyImmediate(appendtransforms[j].gameObject);
                }
            }
        }
        // Same clearing for the answer slots, which hold the previous solution cell and its
        // distractors.
        for (int i = 0; i < AnswerBoxes.Length; i++)
        {
            Transform[] appendtransforms = AnswerBoxes[i].GetComponentsInChildren<Transform>();

            for (int j = 0; j < appendtransforms.Length; j++)
            {
                if (appendtransforms[j] != AnswerBoxes[i] && appendtransforms[j] != null)
                {
                    DestroyImmediate(appendtransforms[j].gameObject);
                }
            }
        }
        // Same clearing for the four-box layout of mode 22. It runs on every call, whatever the
        // mode, so frames from an earlier four-box puzzle never remain.
        for (int i = 0; i < FourBoxes.Length; i++)
        {
            Transform[] appendtransforms = FourBoxes[i].GetComponentsInChildren<Transform>();

            for (int j = 0; j < appendtransforms.Length; j++)
            {
                if (appendtransforms[j] != FourBoxes[i] && appendtransforms[j] != null)
                {
                    DestroyImmediate(appendtransforms[j].gameObject);
                }
            }
        }
        // comparenumber (0-4) selects the shape rule of mode 1. changemode (1 or 2) selects the
        // sign written to rotatescale in modes 3 and 5.
        int comparenumber = Random.Range(0, 5);//用于计算模式
        int compare2number = Random.Range(0, 8);//用于计算模式2
        int changemode = Random.Range(1, 3);//控制旋转模式1-顺时针 2-逆时针
        // The nine-box group is the default. Modes 22-27 switch to their own group by calling
        // ChooseUIGroup again inside their case.
        ChooseUIGroup("ninebox");
        int difficulty = 0;
        switch (mode)
        {
            // Mode 1: each cell shows one picture, with color following trans1 and shape following
            // comparenumber. Cells are numbered row by row, so i/3 is the row and i%3 the column.
            // The color rules are index 0 everywhere, or ((i/3)+i)%3, which gives rows 0 1 2 / 1 2
            // 0 / 2 0 1 so every row and column holds each color once, or ((i%3)+i)%3, which gives
            // 0 2 1 in every row so each column keeps one color.
            case 1://横图形
                {
                    difficulty = 1;

                    correctresult = string.Empty;
                    // The loop assumes nine boxes. Index 8 is the solution, and every rule reads
                    // i/3 and i%3 as row and column of a 3x3 grid.
                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        #region 元素制定

                        // For cell 8 the three color rules give indices 0, 1 and 1, because
                        // ((8/3)+8)%3 = 10%3 = 1 and ((8%3)+8)%3 = 10%3 = 1. trans1 0-1 covers two
                        // of the six draws, 2-3 another two, 4-5 the last two, so each color rule
                        // has a one-in-three chance.
                        if (trans1 < 2)//颜色恒等
                        {
                            tilecolor = colorstore[colorposition[0]];
                        }
                        else if (trans1 < 4)
                        {
                            tilecolor = colorstore[colorposition[((i / 3) + i) % 3]];

                        }
                        else
                        {
                            tilecolor = colorstore[colorposition[((i % 3) + i) % 3]];

                        }

                        // Shape rules: comparenumber 0-1 uses one shape everywhere, 2-3 gives each
                        // column its own shape (i%3), and 4 gives each row its own shape (i/3).
                        // comparenumber is drawn from 0-4, so the row rule comes up one time in
                        // five.
                        if (comparenumber < 2)//形状恒等
                        {
                            tiletexture = picelements[picposition[0]];
                        }
                        else if (comparenumber < 4)
                        {
                            tiletexture = picelements[picposition[i % 3]];
                        }
                        else
                        {
                            tiletexture = picelements[picposition[i / 3]];
                        }

                        // Every cell is a fresh panelprefab instance. SetParent with
                        // worldPositionStays false keeps the prefab's local layout inside the
                        // holder instead of preserving its world position, so the panel fits the
                        // box it is placed in.
                        GameObject temptile1 = Instantiate(panelprefab);
                        RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                        // Cell 8 is the missing matrix cell. It is drawn into
                        // AnswerBoxes[answernumber] rather than into a ninth grid box, which makes
                        // it the correct option among the distractors.
                        if (i == 8)
                        {
                            temprectile1.SetParent(AnswerBoxes[answernumber], false);
                        }
                        else
                        {
                            temprectile1.SetParent(NineBoxes[i], false);
                        }

                        PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                        // Each cell gets a new Element with neutral position, rotation and scale,
                        // so only color and picture differ between cells. Rect(0,0,1,1) covers the
                        // whole cell.
                        Element tempelement1 = new Element();
                        tempelement1.color = tilecolor;
                        tempelement1.picture = tiletexture;
                        tempelement1.position = Vector2.zero;
                        tempelement1.rotation = Vector3.zero;
                        tempelement1.rect = new Rect(0, 0, 1, 1);
                        tempelement1.scale = Vector3.one;

                        // SetShow hands the filled Element to the panel component. Each cell has
                        // its own Element object, so later changes to the locals never touch an
                        // earlier cell.
                        temptp1.SetShow(tempelement1);

                        // For the solution cell the key repeats the color and shape index
                        // expressions at i = 8. For example, trans1 3 adds "1," and comparenumber
                        // 4 adds "2", giving "1,2". Distractor keys use the same order: color
                        // index, comma, shape index.
                        if (i == 8)
                        {
                            centerelement1 = tempelement1;
                            if (trans1 < 2)
                            {

                                correctresult += "0,";
                            }
                            else if (trans1 < 4)
                            {
                                correctresult += ((i / 3) + i) % 3 + ",";

                            }
                            else
                            {
                                correctresult += ((i % 3) + i) % 3 + ",";

                            }
                            if (comparenumber < 2)
                            {

                                correctresult += "0";
                            }
                            else if (comparenumber < 4)
                            {
                                correctresult += i % 3 + string.Empty;
                            }
                            else
                            {
                                correctresult += i / 3 + string.Empty;
                            }
                        }
                        #endregion
                    }


                    // The solution key is stored first, so no distractor can repeat the correct
                    // color and shape pair.
                    resultequal.Add(correctresult);//防止生成时和正确答案相等的情况

                    #region 备选项生成
                    // Each slot other than answernumber gets one distractor. Only nine color and
                    // shape pairs exist, so the redraw loop can finish only while the slots need
                    // no more than nine distinct keys, the solution included.
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            // Both indices come from 0-2 because the matrix rules never use other
                            // color or shape positions, so distractors stay within the same three
                            // colors and three shapes as the grid.
                            int rand1 = Random.Range(0, 3);
                            int rand2 = Random.Range(0, 3);
                            string randresult = rand1 + "," + rand2;
                            while (resultequal.Contains(randresult))
                            {
                                rand1 = Random.Range(0, 3);
                                rand2 = Random.Range(0, 3);
                                randresult = rand1 + "," + rand2;
                            }
                            resultequal.Add(randresult);
                            // The pair is mapped back to assets through the same colorposition and
                            // picposition lists the matrix used, so each distractor looks like a
                            // possible cell of this grid.
                            tilecolor = colorstore[colorposition[rand1]];
                            tiletexture = picelements[picposition[rand2]];



                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            temprectile1.SetParent(AnswerBoxes[i], false);

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            tempelement1.color = tilecolor;
                            tempelement1.picture = tiletexture;
                            tempelement1.position = Vector2.zero;
                            tempelement1.rotation = Vector3.zero;
                            tempelement1.rect = new Rect(0, 0, 1, 1);
                            tempelement1.scale = Vector3.one;
                            temptp1.SetShow(tempelement1);
                        }
                    }
                    #endregion

                    break;
                }
            // Mode 2: colors follow the same trans1 rules as mode 1, but shapes follow a
            // Latin-square pattern chosen by trans2.
            case 2://纵图形
                {
                    difficulty = 1;

                    correctresult = string.Empty;
                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        #region 元素制定

                        // The color branches here are identical to mode 1's. Cell 8 gets color
                        // index 0 for the constant rule and 1 for both patterned rules.
                        if (trans1 < 2)//颜色恒等
                        {
                            tilecolor = colorstore[colorposition[0]];
                        }
                        else if (trans1 < 4)
                        {
                            tilecolor = colorstore[colorposition[((i / 3) + i) % 3]];

                        }
                        else
                        {
                            tilecolor = colorstore[colorposition[((i % 3) + i) % 3]];

                        }

                        // With trans2 0, ((i%3)+(i/3))%3 gives rows 0 1 2 / 1 2 0 / 2 0 1. With
                        // trans2 1, ((i%3)+3-(i/3))%3 gives 0 1 2 / 2 0 1 / 1 2 0. The +3 keeps
                        // the left operand non-negative, because C# % keeps the sign of the
                        // dividend. Both patterns put each shape once in every row and column, and
                        // cell 8 gets shape 1 or 0.
                        if (trans2 == 0)
                        {
                            tiletexture = picelements[picposition[((i % 3) + (i / 3)) % 3]];
                        }
                        else
                        {
                            tiletexture = picelements[picposition[((i % 3) + 3 - (i / 3)) % 3]];
                        }

                        GameObject temptile1 = Instantiate(panelprefab);
                        RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                        if (i == 8)
                        {
                            temprectile1.SetParent(AnswerBoxes[answernumber], false);
                        }
                        else
                        {
                            temprectile1.SetParent(NineBoxes[i], false);
                        }

                        PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                        Element tempelement1 = new Element();
                        tempelement1.color = tilecolor;
                        tempelement1.picture = tiletexture;
                        tempelement1.position = Vector2.zero;
                        tempelement1.rotation = Vector3.zero;
                        tempelement1.rect = new Rect(0, 0, 1, 1);
                        tempelement1.scale = Vector3.one;

                        temptp1.SetShow(tempelement1);


                        // The key of cell 8 repeats the color and shape formulas at i = 8. For
                        // example, trans1 0 and trans2 1 give "0," plus "0", so "0,0".
                        if (i == 8)
                        {
                            centerelement1 = tempelement1;
                            if (trans1 < 2)
                            {
                                correctresult += "0,";
                            }
                            else if (trans1 < 4)
                            {
                                correctresult += ((i / 3) + i) % 3 + ",";

                            }
                            else
                            {
                                correctresult += ((i % 3) + i) % 3 + ",";

                            }
                            if (trans2 == 0)
                            {
                                correctresult += ((i % 3) + (i / 3)) % 3 + string.Empty;
                            }
                            else
                            {
                                correctresult += ((i % 3) + 3 - (i / 3)) % 3 + string.Empty;
                            }
                        }
                        #endregion
                    }


                    // Seeded with the solution, so the nine-pair search below skips it.
                    resultequal.Add(correctresult);//防止生成时和正确答案相等的情况

                    #region 备选项生成
                    // Same distractor scheme as mode 1: two indices in 0-2, mapped through
                    // colorposition and picposition and redrawn while the pair is already used.
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            int rand1 = Random.Range(0, 3);
                            int rand2 = Random.Range(0, 3);
                            string randresult = rand1 + "," + rand2;
                            while (resultequal.Contains(randresult))
                            {
                                rand1 = Random.Range(0, 3);
                                rand2 = Random.Range(0, 3);
                                randresult = rand1 + "," + rand2;
                            }
                            resultequal.Add(randresult);
                            tilecolor = colorstore[colorposition[rand1]];
                            tiletexture = picelements[picposition[rand2]];

                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            temprectile1.SetParent(AnswerBoxes[i], false);

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            tempelement1.color = tilecolor;
                            tempelement1.picture = tiletexture;
                            tempelement1.position = Vector2.zero;
                            tempelement1.rotation = Vector3.zero;
                            tempelement1.rect = new Rect(0, 0, 1, 1);
                            tempelement1.scale = Vector3.one;
                            temptp1.SetShow(tempelement1);
                        }
                    }
                    #endregion

                    break;
                }
            // Mode 3: one picture and one color everywhere, and cells differ only in the x and y
            // scale read from foldsize. With trans2 0 the x scale depends on the column and the y
            // scale on the row. trans2 1 swaps them. Either way, cell 8 combines the scale of its
            // column with that of its row.
            case 3://折叠
                {
                    difficulty = 1;

                    Vector3 centerscale = Vector3.one;
                    // Picture and color are fixed once before the loop, so scale is the only
                    // varying property the player compares.
                    tiletexture = picelements[picposition[0]];
                    tilecolor = colorstore[colorposition[0]];
                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        #region 元素制定
                        // Writes the shared rotatescale field from changemode: -1 for 1 and +1 for
                        // 2. The value stays in the field after this call.
                        if (changemode == 1)
                        {
                            rotatescale = -1;
                        }
                        else if (changemode == 2)
                        {
                            rotatescale = 1;
                        }
                        GameObject temptile1 = Instantiate(panelprefab);
                        RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                        if (i == 8)
                        {
                            temprectile1.SetParent(AnswerBoxes[answernumber], false);
                        }
                        else
                        {
                            temprectile1.SetParent(NineBoxes[i], false);
                        }

                        PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                        Element tempelement1 = new Element();
                        tempelement1.color = tilecolor;
                        tempelement1.picture = tiletexture;
                        tempelement1.position = Vector2.zero;
                        tempelement1.rotation = Vector3.zero;
                        tempelement1.rect = new Rect(0, 0, 1, 1);
                        // With trans2 0, foldscaleposition1 feeds x and foldscaleposition2 feeds
                        // y. Only their first three entries are read, because i%3 and i/3 stay
                        // below 3. The z scale stays 1.
                        if (trans2 == 0)
                        {
                            tempelement1.scale = new Vector3(foldsize[foldscaleposition1[i % 3]], foldsize[foldscaleposition2[i / 3]], 1);
                        }
                        else
                        {
                            tempelement1.scale = new Vector3(foldsize[foldscaleposition1[i / 3]], foldsize[foldscaleposition2[i % 3]], 1);
                        }


                        temptp1.SetShow(tempelement1);

                        // centerscale keeps the solution's scale so the distractors can be
                        // compared against it.
                        if (i == 8)
                        {
                            centerelement1 = tempelement1;
                            centerscale = tempelement1.scale;
                        }
                        #endregion
                    }


                    // Scales are stored as Vector2, so the Vector3 argument converts implicitly
                    // and drops z, which is 1 for every option here. List.Contains uses Equals,
                    // which compares x and y exactly.
                    List<Vector2> resultequal3 = new List<Vector2>();
                    resultequal3.Add(centerscale);//防止生成时和正确答案相等的情况

                    #region 备选项生成
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            // Both axes of a distractor come from foldscaleposition2's first three
                            // entries, giving up to nine (x, y) pairs. A pair is redrawn until it
                            // differs from the solution's scale and from every earlier distractor.
                            Vector3 optionscale = new Vector3(foldsize[foldscaleposition2[Random.Range(0, 3)]], foldsize[foldscaleposition2[Random.Range(0, 3)]], 1);
                            while (resultequal3.Contains(optionscale))
                            {
                                optionscale = new Vector3(foldsize[foldscaleposition2[Random.Range(0, 3)]], foldsize[foldscaleposition2[Random.Range(0, 3)]], 1);
                            }
                            // Recording the pair makes later slots avoid it, so no two options
                            // share a scale.
                            resultequal3.Add(optionscale);
                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();

                            temprectile1.SetParent(AnswerBoxes[i], false);

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            tempelement1.color = tilecolor;
                            tempelement1.picture = tiletexture;
                            tempelement1.position = Vector2.zero;
                            tempelement1.rotation = Vector3.zero;
                            tempelement1.rect = new Rect(0, 0, 1, 1);
                            tempelement1.scale = optionscale;

                            temptp1.SetShow(tempelement1);
                        }
                    }
                    #endregion

                    break;
                }
            // Mode 4: each cell stacks two bgtile panels, a full-cell background and a foreground
            // that covers only part of the cell, in two paired colors. The rule lies in the shape
            // of the foreground region, which trans1 derives from the cell's own index.
            case 4://相减
                {
                    difficulty = 1;
                    List<int> resultequal2 = new List<int>();
                    // Colors come in pairs of neighbouring entries in comparecolorstore. An even
                    // index pairs with the next entry and an odd index with the previous one, so
                    // index 4 pairs with 5 and index 5 with 4.
                    Color32 tilecolor2_1 = comparecolorstore[comparecolorposition[0]];
                    Color32 tilecolor2_2;

                    if (comparecolorposition[0] % 2 == 0)
                    {
                        tilecolor2_2 = comparecolorstore[comparecolorposition[0] + 1];
                    }
                    else
                    {
                        tilecolor2_2 = comparecolorstore[comparecolorposition[0] - 1];
                    }
                    int randrect = 0;

                    // Each pass creates two panels in the same holder: background first, then
                    // foreground.
                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        #region 元素制定
                        GameObject tempbg = Instantiate(panelprefab);
                        RectTransform temprectbg = tempbg.GetComponent<RectTransform>();
                        if (i == 8)
                        {
                            temprectbg.SetParent(AnswerBoxes[answernumber], false);
                        }
                        else
                        {
                            temprectbg.SetParent(NineBoxes[i], false);
                        }

                        PanelPB temptpbg = tempbg.GetComponent<PanelPB>();
                        Element tempelementbg = new Element();
                        // With trans2 0, the odd cells 1, 3, 5 and 7 swap background and
                        // foreground colors, which alternates the color roles like a checkerboard.
                        // Cell 8 is even and keeps the unswapped roles.
                        tempelementbg.color = tilecolor2_1;
                        if (trans2 == 0 && i % 2 == 1)
                        {
                            tempelementbg.color = tilecolor2_2;
                        }
                        tempelementbg.picture = tiletexture;
                        tempelementbg.position = Vector2.zero;
                        tempelementbg.rotation = Vector3.zero;
                        // The picture taken from tiletexture just above is replaced by the loaded
                        // tile sprite. Only color and rect separate the two layers.
                        tempelementbg.picture = Global.LoadSprite("Textures/bgtile");
                        tempelementbg.rect = new Rect(0, 0, 1, 1);
                        tempelementbg.scale = Vector3.one;
                        temptpbg.SetShow(tempelementbg);

                        if (i == 0)
                        {
                            randrect = Random.Range(0, 16);
                        }

                        // The foreground panel is parented after the background, so as the later
                        // sibling it is drawn on top in the UI.
                        GameObject temptile1 = Instantiate(panelprefab);
                        RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                        if (i == 8)
                        {
                            temprectile1.SetParent(AnswerBoxes[answernumber], false);
                        }
                        else
                        {
                            temprectile1.SetParent(NineBoxes[i], false);
                        }

                        PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                        Element tempelement1 = new Element();
                        tempelement1.color = tilecolor2_2;
                        if (trans2 == 0 && i % 2 == 1)
                        {
                            tempelement1.color = tilecolor2_1;
                        }
                        tempelement1.picture = tiletexture;
                        tempelement1.position = Vector2.zero;
                        tempelement1.rotation = Vector3.zero;
                        tempelement1.picture = Global.LoadSprite("Textures/bgtile");
                        // trans1 selects the foreground region for cell i. 0 uses cell i's own
                        // rect. 1 and 2 combine it through CombineRect with cell 0 or cell 8. 3
                        // and 4 use the mirrored index 8-i combined with cell 0 or cell 8. For
                        // example, cell 4 with trans1 1 gives CombineRect(GetLocate_9(4),
                        // GetLocate_9(0)).
                        if (trans1 == 0)
                        {
                            tempelement1.rect = GetLocate_9(i);
                        }
                        else if (trans1 == 1)
                        {

                            tempelement1.rect = CombineRect(GetLocate_9(i),GetLocate_9(0));
                        }
                        else if (trans1 == 2)
                        {

                            tempelement1.rect = CombineRect(GetLocate_9(i),GetLocate_9(8));
                        }
                        else if (trans1 == 3)
                        {

                            tempelement1.rect = CombineRect(GetLocate_9(8-i),GetLocate_9(0));
                        }
                        else if (trans1 == 4)
                        {

                            tempelement1.rect = CombineRect(GetLocate_9(8-i),GetLocate_9(8));
                        }
                        else if (trans1 == 5)
                        {

                            // modeoutcomeposition[0] is one cell fixed for the whole puzzle, so
                            // with trans1 5 every foreground is combined with that same cell.
                            tempelement1.rect = CombineRect(GetLocate_9(i),GetLocate_9(modeoutcomeposition[0]));
                        }
                        tempelement1.scale = Vector3.one;
                        temptp1.SetShow(tempelement1);

                        // The solution is encoded by its cell index 8, since the region is a
                        // function of the index alone.
                        if (i == 8)
                        {
                            centerelement1 = tempelement1;
                            resultequal2.Add(i);
                        }
                        #endregion
                    }


                    #region 备选项生成
                    // Each distractor shows the region another cell index would get under the same
                    // trans1 rule. rand1 is a cell index 0-8 not used yet, so it never equals 8
                    // and never repeats. Nine indices cover the solution plus up to eight
                    // distractors.
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            int rand1 = Random.Range(0, 9);
                            while (resultequal2.Contains(rand1))
                            {
                                rand1 = Random.Range(0, 9);
                            }
                            resultequal2.Add(rand1);

                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();

                            temprectile1.SetParent(AnswerBoxes[i], false);

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            // Here the color swap tests the answer slot index i rather than rand1,
                            // so an option's color roles follow the parity of its slot.
                            tempelement1.color = tilecolor2_1;
                            if (trans2 == 0 && i % 2 == 1)
                            {
                                tempelement1.color = tilecolor2_2;
                            }
                            tempelement1.picture = tiletexture;
                            tempelement1.position = Vector2.zero;
                            tempelement1.rotation = Vector3.zero;
                            tempelement1.picture = Global.LoadSprite("Textures/bgtile");
                            tempelement1.rect = new Rect(0, 0, 1, 1);
                            tempelement1.scale = Vector3.one;
                            temptp1.SetShow(tempelement1);

                            if (i == 0)
                            {
                                randrect = Random.Range(0, 16);
                            }

                            GameObject temptile = Instantiate(panelprefab);
                            RectTransform temprect = temptile.GetComponent<RectTransform>();
                            temprect.SetParent(AnswerBoxes[i], false);

                            PanelPB temptp = temptile.GetComponent<PanelPB>();
                            Element tempelement = new Element();
                            tempelement.color = tilecolor2_2;
                            if (trans2 == 0 && i % 2 == 1)
                            {
                                tempelement.color = tilecolor2_1;
                            }
                            tempelement.picture = tiletexture;
                            tempelement.position = Vector2.zero;
                            tempelement.rotation = Vector3.zero;
                            tempelement.picture = Global.LoadSprite("Textures/bgtile");
                            // Same region rule as the matrix, evaluated at the distractor's cell
                            // index rand1 instead of the grid position.
                            if (trans1 == 0)
                            {
                                tempelement.rect = GetLocate_9(rand1);
                            }
                            else if (trans1 == 1)
                            {

                                tempelement.rect = CombineRect(GetLocate_9(rand1),GetLocate_9(0));
                            }
                            else if (trans1 == 2)
                            {

                                tempelement.rect = CombineRect(GetLocate_9(rand1),GetLocate_9(8));
                            }
                            else if (trans1 == 3)
                            {

                                tempelement.rect = CombineRect(GetLocate_9(8-rand1),GetLocate_9(0));
                            }
                            else if (trans1 == 4)
                            {

                                tempelement.rect = CombineRect(GetLocate_9(8-rand1),GetLocate_9(8));
                            }
                            else if (trans1 == 5)
                            {

                                tempelement.rect = CombineRect(GetLocate_9(rand1),GetLocate_9(modeoutcomeposition[0]));
                            }
                            tempelement.scale = Vector3.one;
                            temptp.SetShow(tempelement);
                        }
                    }
                    #endregion

                    break;
                }
            // Mode 5: one picture is turned in 45-degree steps. With trans2 0 the cells count row
            // by row (step i). With trans2 1 they count column by column, (i/3)+(i%3)*3, so cell 1
            // becomes step 3. rotatescale sets the sign of every angle.
            case 5://旋转
                {
                    difficulty = 1;
                    int correctrotate = 0;

                    // A single picture from picrotate and a single color serve every cell, so
                    // rotation is the only thing that varies.
                    tiletexture = picrotate[picrotateposition[0]];
                    tilecolor = colorstore[colorposition[0]];
                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        #region 元素制定

                        // Writes the shared rotatescale field: -1 for changemode 1 and +1 for 2.
                        // It is read for the grid cells and again for the distractors below.
                        if (changemode == 1)
                        {
                            rotatescale = -1;
                        }
                        else if (changemode == 2)
                        {
                            rotatescale = 1;
                        }
                        GameObject temptile1 = Instantiate(panelprefab);
                        RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                        if (i == 8)
                        {
                            temprectile1.SetParent(AnswerBoxes[answernumber], false);
                        }
                        else
                        {
                            temprectile1.SetParent(NineBoxes[i], false);
                        }

                        PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                        Element tempelement1 = new Element();
                        tempelement1.color = tilecolor;
                        tempelement1.picture = tiletexture;
                        tempelement1.position = Vector2.zero;

                        if (trans2 == 0)
                        {
                            // Unity's z rotation is counterclockwise for positive angles, so
                            // rotatescale -1 makes the steps turn clockwise.
                            tempelement1.rotation = new Vector3(0, 0, i * rotatescale * 45);
                        }
                        else
                        {
                            // Example: cell 5 with trans2 1 is (5/3)+(5%3)*3 = 1+6 = 7 steps, so
                            // it is turned 315 degrees when rotatescale is 1.
                            tempelement1.rotation = new Vector3(0, 0, (((i / 3) + (i % 3) * 3) * rotatescale * 45));
                        }

                        tempelement1.rect = new Rect(0, 0, 1, 1);
                        tempelement1.scale = Vector3.one;

                        temptp1.SetShow(tempelement1);

                        // Both numberings give step 8 for cell 8, since (8/3)+(8%3)*3 = 2+6 = 8,
                        // so the solution is always eight steps, a full turn.
                        if (i == 8)
                        {
                            centerelement1 = tempelement1;
                            if (trans2 == 0)
                            {
                                correctrotate = i;
                            }
                            else
                            {
                                correctrotate = ((i / 3) + (i % 3) * 3);
                            }
                        }
                        #endregion
                    }


                    List<int> resultequal5 = new List<int>();
                    // Reducing mod 8 maps the solution to step 0, the same orientation as 8*45 =
                    // 360 degrees. Distractors are then drawn from steps 1-7, seven values for the
                    // remaining slots.
                    correctrotate %= 8;
                    resultequal5.Add(correctrotate);//防止生成时和正确答案相等的情况

                    #region 备选项生成
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            // optionrotate is a step 0-7, redrawn while it is already used. Step 0
                            // belongs to the solution, so the options show other orientations.
                            int optionrotate = Random.Range(0, 8);
                            while (resultequal5.Contains(optionrotate))
                            {
                                optionrotate = Random.Range(0, 8);
                            }
                            resultequal5.Add(optionrotate);
                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();

                            temprectile1.SetParent(AnswerBoxes[i], false);

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            tempelement1.color = tilecolor;
                            tempelement1.picture = tiletexture;
                            tempelement1.position = Vector2.zero;
                            // Distractors use the row-by-row formula, step times rotatescale times
                            // 45, so they turn in the same direction as the grid.
                            tempelement1.rotation = new Vector3(0, 0, optionrotate * rotatescale * 45);
                            tempelement1.rect = new Rect(0, 0, 1, 1);
                            tempelement1.scale = Vector3.one;
                            temptp1.SetShow(tempelement1);
                        }
                    }
                    #endregion

                    break;
                }
            // Mode 6: colors follow trans1 as in mode 1, and tranintersectionnumber records the
            // current cell's color index for the key. With trans2 0, the third column overlays the
            // pictures of the first two cells in its row. With trans2 1, the bottom row overlays
            // the pictures of the two cells above it in its column.
            case 6://交集
                {
                    difficulty = 1;
                    resultequal.Clear();
                    correctresult = string.Empty;
                    int tranintersectionnumber = -1;
                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        #region 第一类元素制定

                        // Each branch sets the color and records which colorposition entry it
                        // used, because the key stores that index rather than the color itself.
                        if (trans1 < 2)//颜色恒等
                        {
                            tilecolor = colorstore[colorposition[0]];
                            tranintersectionnumber = 0;
                        }
                        else if (trans1 < 4)
                        {
                            tilecolor = colorstore[colorposition[((i / 3) + i) % 3]];
                            tranintersectionnumber = ((i / 3) + i) % 3;

                        }
                        else
                        {
                            tilecolor = colorstore[colorposition[((i % 3) + i) % 3]];
                            tranintersectionnumber = ((i % 3) + i) % 3;

                        }



                        // With trans2 0, cell i shows picture (i/3)*2+(i%3), giving rows 0 1 2 / 2
                        // 3 4 / 4 5 6. With trans2 1, cell i shows picture i. The overlay branches
                        // below replace this choice for the combined cells.
                        if (trans2 < 1)
                        {
                            tiletexture = picelements[picposition[(((i / 3) * 2) + (i % 3))]];
                        }
                        else if (trans2 < 2)
                        {
                            tiletexture = picelements[picposition[i]];
                        }

                        GameObject temptile1 = Instantiate(panelprefab);
                        RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                        if (i == 8)
                        {
                            temprectile1.SetParent(AnswerBoxes[answernumber], false);
                        }
                        else
                        {
                            temprectile1.SetParent(NineBoxes[i], false);
                        }

                        PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                        Element tempelement1 = new Element();
                        tempelement1.color = tilecolor;

                        tempelement1.position = Vector2.zero;
                        tempelement1.rect = new Rect(0, 0, 1, 1);
                        tempelement1.scale = Vector3.one;

                        // Third column with trans2 0: the base panel shows picture (i/3)*2 and a
                        // second panel shows (i/3)*2+1, the two pictures that columns 0 and 1 of
                        // that row show alone. For cell 8 these are pictures 4 and 5, so the key
                        // becomes "4,5,c", where c is the color index.
                        if (trans2 == 0)
                        {
                            if (i % 3 == 2)
                            {
                                tempelement1.picture = picelements[picposition[(((i / 3) * 2))]];

                                // The second panel goes into the same holder as the base panel, so
                                // both pictures appear in one cell.
                                GameObject temptile2 = Instantiate(panelprefab);
                                RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();
                                if (i == 8)
                                {
                                    temprectile2.SetParent(AnswerBoxes[answernumber], false);
                                    correctresult += (((i / 3) * 2)) + ",";
                                }
                                else
                                {
                                    temprectile2.SetParent(NineBoxes[i], false);
                                }

                                PanelPB temptp2 = temptile2.GetComponent<PanelPB>();
                                Element tempelement2 = new Element();
                                tempelement2.color = tilecolor;
                                tempelement2.picture = picelements[picposition[(((i / 3) * 2) + 1)]];
                                tempelement2.position = Vector2.zero;
                                tempelement2.rotation = Vector3.zero;
                                tempelement2.rect = new Rect(0, 0, 1, 1);
                                tempelement2.scale = Vector3.one;

                                temptp2.SetShow(tempelement2);
                                if (i == 8)
                                {
                                    centerelement2 = tempelement1;
                                    correctresult = correctresult + (((i / 3) * 2) + 1) + "," + tranintersectionnumber;
                                }


                            }
                            else
                            {
                                tempelement1.picture = tiletexture;
                            }

                        }
                        else if (trans2 == 1)
                        {
                            // Bottom row with trans2 1: the two pictures are i%3 and i%3+3, which
                            // the cells above in that column show alone. For cell 8 the key is
                            // "2,5,c".
                            if (i / 3 == 2)
                            {
                                tempelement1.picture = picelements[picposition[(i % 3)]];

                                GameObject temptile2 = Instantiate(panelprefab);
                                RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();
                                if (i == 8)
                                {
                                    temprectile2.SetParent(AnswerBoxes[answernumber], false);
                                    correctresult += (i % 3) + ",";
                                }
                                else
                                {
                                    temprectile2.SetParent(NineBoxes[i], false);
                                }
                                PanelPB temptp2 = temptile2.GetComponent<PanelPB>();
                                Element tempelement2 = new Element();
                                tempelement2.color = tilecolor;
                                tempelement2.picture = picelements[picposition[((i % 3) + 3)]];
                                tempelement2.position = Vector2.zero;
                                tempelement2.rotation = Vector3.zero;
                                tempelement2.rect = new Rect(0, 0, 1, 1);
                                tempelement2.scale = Vector3.one;

                                temptp2.SetShow(tempelement2);
                                if (i == 8)
                                {
                                    centerelement2 = tempelement1;
                                    correctresult = correctresult + ((i % 3) + 3) + "," + tranintersectionnumber;
                                }
                            }
                            else
                            {
                                tempelement1.picture = tiletexture;
                            }
                        }
                        // The base panel is shown last but was parented first, so in combined
                        // cells the second panel is the later sibling and draws over it.
                        temptp1.SetShow(tempelement1);

                        if (i == 8)
                        {
                            centerelement1 = tempelement1;

                        }


                        #endregion
                    }


                    // The key format is "picture,picture,color", with the smaller picture index
                    // first as built above.
                    resultequal.Add(correctresult);//防止生成时和正确答案相等的情况

                    #region 备选项生成
                    // Each distractor gets a color (0 when the color rule is constant, since the
                    // grid then uses only colorposition[0]) and two picture indices 0-5. Both
                    // orders of the pair are tested on every draw, so swapping the two pictures of
                    // a used key is rejected, and recording only the drawn order is enough.
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            int rand = -1;
                            if (trans1 < 2)//颜色恒等
                            {
                                rand = 0;
                            }
                            else
                            {
                                rand = Random.Range(0, 3);
                            }
                            int rand1 = Random.Range(0, 6);
                            int rand2 = Random.Range(0, 6);
                            string randresult = rand1 + "," + rand2 + "," + rand;
                            string randresult2 = rand2 + "," + rand1 + "," + rand;
                            // The retry redraws all three parts together, so the color can change
                            // along with the pictures.
                            while (resultequal.Contains(randresult) || resultequal.Contains(randresult2))
                            {
                                if (trans1 < 2)//颜色恒等
                                {
                                    rand = 0;
                                }
                                else
                                {
                                    rand = Random.Range(0, 3);
                                }
                                rand1 = Random.Range(0, 6);
                                rand2 = Random.Range(0, 6);
                                randresult = rand1 + "," + rand2 + "," + rand;
                                randresult2 = rand2 + "," + rand1 + "," + rand;
                            }
                            resultequal.Add(randresult);
                            // Both distractor panels share one color and stack in the same slot,
                            // like the combined cells of the grid.
                            tilecolor = colorstore[colorposition[rand]];

                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            temprectile1.SetParent(AnswerBoxes[i], false);

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            tempelement1.color = tilecolor;
                            tempelement1.picture = picelements[picposition[rand1]];
                            tempelement1.position = Vector2.zero;
                            tempelement1.rotation = Vector3.zero;
                            tempelement1.rect = new Rect(0, 0, 1, 1);
                            tempelement1.scale = Vector3.one;

                            temptp1.SetShow(tempelement1);

                            GameObject temptile2 = Instantiate(panelprefab);
                            RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();
                            temprectile2.SetParent(AnswerBoxes[i], false);
                            PanelPB temptp2 = temptile2.GetComponent<PanelPB>();
                            Element tempelement2 = new Element();
                            tempelement2.color = tilecolor;
                            tempelement2.picture = picelements[picposition[rand2]];
                            tempelement2.position = Vector2.zero;
                            tempelement2.rotation = Vector3.zero;
                            tempelement2.rect = new Rect(0, 0, 1, 1);
                            tempelement2.scale = Vector3.one;

                            temptp2.SetShow(tempelement2);
                        }
                    }
                    #endregion

                    break;
                }
            // Mode 7: each picture is one stroke from piclines, and cells combine strokes. Cells
            // 0, 1, 3 and 4 each get one distinct stroke. resultequal7 then holds them in the
            // order cell 0, cell 1, cell 3, cell 4.
            case 7://组合直线
                {
                    difficulty = 1;
                    List<int> resultequal7 = new List<int>();
                    List<string> resultsequal7 = new List<string>();
                    tilecolor = colorstore[colorposition[0]];
                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        int pic = 0;
                        List<int> piclist = new List<int>();
                        // Cells are handled in index order, so every stroke a combined cell needs
                        // already exists. Cell 2 is cells 0 and 1, and cell 5 is cells 3 and 4
                        // (entries 2 and 3). Cell 6 is cells 0 and 3, cell 7 is cells 1 and 4, and
                        // cell 8 holds all four strokes.
                        if (i == 0 || i == 1 || i == 3 || i == 4)
                        {
                            // Random.Range(0, 32) gives 0-31, so piclines needs at least 32
                            // entries. The redraw keeps the four single strokes distinct.
                            pic = Random.Range(0, 32);
                            while (resultequal7.Contains(pic))
                            {
                                pic = Random.Range(0, 32);
                            }
                            resultequal7.Add(pic);
                        }
                        else if (i == 2)
                        {
                            piclist.Add(resultequal7[0]);
                            piclist.Add(resultequal7[1]);
                        }
                        else if (i == 5)
                        {
                            piclist.Add(resultequal7[2]);
                            piclist.Add(resultequal7[3]);
                        }
                        else if (i == 6)
                        {
                            piclist.Add(resultequal7[0]);
                            piclist.Add(resultequal7[2]);
                        }
                        else if (i == 7)
                        {
                            piclist.Add(resultequal7[1]);
                            piclist.Add(resultequal7[3]);
                        }
                        else if (i == 8)
                        {
                            piclist.Add(resultequal7[0]);
                            piclist.Add(resultequal7[1]);
                            piclist.Add(resultequal7[2]);
                            piclist.Add(resultequal7[3]);
                            // Sorting makes the key independent of draw order, so a distractor
                            // with the same strokes in another order is caught.
                            piclist.Sort();
                            resultsequal7.Add(Global.ArrayToString(piclist));
                        }
                        // Single-stroke cells draw one panel. Combined cells draw one panel per
                        // stroke, stacked in the same holder, with cell 8's panels going to the
                        // answer slot.
                        if (i == 0 || i == 1 || i == 3 || i == 4)
                        {
                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            temprectile1.SetParent(NineBoxes[i], false);

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            tempelement1.color = tilecolor;
                            tempelement1.position = Vector2.zero;
                            tempelement1.rect = new Rect(0, 0, 1, 1);
                            tempelement1.scale = Vector3.one;
                            tempelement1.picture = piclines[pic];

                            temptp1.SetShow(tempelement1);
                        }
                        else
                        {
                            for (int j = 0; j < piclist.Count; ++j)
                            {
                                GameObject temptile1 = Instantiate(panelprefab);
                                RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                                if (i == 8)
                                {
                                    temprectile1.SetParent(AnswerBoxes[answernumber], false);
                                }
                                else
                                {
                                    temprectile1.SetParent(NineBoxes[i], false);
                                }

                                PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                                Element tempelement1 = new Element();
                                tempelement1.color = tilecolor;
                                tempelement1.position = Vector2.zero;
                                tempelement1.rect = new Rect(0, 0, 1, 1);
                                tempelement1.scale = Vector3.one;
                                tempelement1.picture = piclines[piclist[j]];

                                temptp1.SetShow(tempelement1);
                            }
                        }
                    }


                    #region 备选项生成
                    // Distractors use 2-4 strokes chosen from all 32 and are sorted before keying,
                    // for the same reason as the solution key.
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            // Random.Range(2, 5) gives 2, 3 or 4 strokes, so a distractor may have
                            // fewer strokes than the four-stroke solution.
                            int linecount = Random.Range(2, 5);
                            List<int> optionlines = Global.CreatRandomList(32, linecount);
                            optionlines.Sort();
                            while (resultsequal7.Contains(Global.ArrayToString(optionlines)))
                            {
                                optionlines.Clear();
                                linecount = Random.Range(2, 5);
                                optionlines = Global.CreatRandomList(32, linecount);
                                optionlines.Sort();

                            }
                            // Recording the sorted key makes later slots avoid this stroke set.
                            resultsequal7.Add(Global.ArrayToString(optionlines));
                            for (int j = 0; j < optionlines.Count; ++j)
                            {
                                GameObject temptile1 = Instantiate(panelprefab);
                                RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();

                                temprectile1.SetParent(AnswerBoxes[i], false);

                                PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                                Element tempelement1 = new Element();
                                tempelement1.color = tilecolor;
                                tempelement1.picture = piclines[optionlines[j]];
                                tempelement1.position = Vector2.zero;
                                tempelement1.rotation = Vector3.zero;
                                tempelement1.rect = new Rect(0, 0, 1, 1);
                                tempelement1.scale = Vector3.one;
                                temptp1.SetShow(tempelement1);
                            }

                        }
                    }
                    #endregion


                    break;
                }
            // Mode 8: like mode 6, but a combined cell shows half of each of its two pictures. It
            // uses two maskpanelprefab panels, one per source picture, each limited to one of two
            // complementary halves chosen by tranmode. All other cells use the normal panel.
            case 8://并集
                {
                    difficulty = 1;
                    resultequal.Clear();
                    correctresult = string.Empty;
                    int tranintersectionnumber = -1;
                    // tranmode 0-3 fixes the halves for every combined cell and every distractor.
                    // 0 puts the first picture on x 0-0.5 and the second on x 0.5-1, and 1 is the
                    // reverse. 2 puts the first on y 0-0.5 and the second on y 0.5-1, and 3 is the
                    // reverse.
                    int tranmode = Random.Range(0, 4);
                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        #region 第一类元素制定

                        if (trans1 < 2)//颜色恒等
                        {
                            tilecolor = colorstore[colorposition[0]];
                            tranintersectionnumber = 0;
                        }
                        else if (trans1 < 4)
                        {
                            tilecolor = colorstore[colorposition[((i / 3) + i) % 3]];
                            tranintersectionnumber = ((i / 3) + i) % 3;

                        }
                        else
                        {
                            tilecolor = colorstore[colorposition[((i % 3) + i) % 3]];
                            tranintersectionnumber = ((i % 3) + i) % 3;

                        }



                        if (trans2 < 1)
                        {
                            tiletexture = picelements[picposition[(((i / 3) * 2) + (i % 3))]];
                        }
                        else if (trans2 < 2)
                        {
                            tiletexture = picelements[picposition[i]];
                        }



                        if (trans2 == 0)
                        {
                            if (i % 3 == 2)
                            {
                                // Masked cells use the MaskPanelPb component, not PanelPB, to
                                // receive the Element.
                                GameObject temptile1 = Instantiate(maskpanelprefab);
                                RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                                if (i == 8)
                                {
                                    temprectile1.SetParent(AnswerBoxes[answernumber], false);
                                    
                                }
                                else
                                {
                                    temprectile1.SetParent(NineBoxes[i], false);
                                }

                                MaskPanelPb temptp1 = temptile1.GetComponent<MaskPanelPb>();
                                Element tempelement1 = new Element();
                                tempelement1.color = tilecolor;
                                tempelement1.picture = picelements[picposition[(((i / 3) * 2))]];
                                tempelement1.position = Vector2.zero;
                                tempelement1.rotation = Vector3.zero;
                                // Rects here are written as min x, min y, far x, far y in cell
                                // fractions, the same convention as the shifted arrow rects of
                                // mode 10. So Rect(0.5f,0,1,1) spans x from 0.5 to 1.
                                if(tranmode == 0)
                                {
                                    tempelement1.rect = new Rect(0, 0, 0.5f, 1);
                                }
                                else if(tranmode == 1)
                                {
                                    tempelement1.rect = new Rect(0.5f, 0, 1, 1);
                                }
                                else if(tranmode == 2)
                                {
                                    tempelement1.rect = new Rect(0, 0, 1, 0.5f);
                                }
                                else if(tranmode == 3)
                                {
                                    tempelement1.rect = new Rect(0, 0.5f, 1, 1);
                                }
                                tempelement1.scale = Vector3.one;

                                temptp1.SetShow(tempelement1);
                                if (i == 8)
                                {
                                    centerelement1 = tempelement1;
                                    // The key format is "c,a,c,b": color and first picture, then
                                    // color and second picture. For cell 8 with trans2 0 and color
                                    // index 1, the key is "1,4,1,5".
                                    correctresult += tranintersectionnumber + "," + ((i / 3) * 2) + ",";
                                }

                                GameObject temptile2 = Instantiate(maskpanelprefab);
                                RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();
                                if (i == 8)
                                {
                                    temprectile2.SetParent(AnswerBoxes[answernumber], false);
                                    
                                }
                                else
                                {
                                    temprectile2.SetParent(NineBoxes[i], false);
                                }
                                MaskPanelPb temptp2 = temptile2.GetComponent<MaskPanelPb>();
                                Element tempelement2 = new Element();
                                tempelement2.color = tilecolor;
                                tempelement2.picture = picelements[picposition[(((i / 3) * 2) + 1)]];
                                tempelement2.position = Vector2.zero;
                                tempelement1.rotation = Vector3.zero;

                                if(tranmode == 0)
                                {
                                    tempelement2.rect = new Rect(0.5f, 0, 1, 1);
                                }
                                else if(tranmode == 1)
                                {
                                    tempelement2.rect = new Rect(0,0, 0.5f, 1);
                                }
                                else if(tranmode == 2)
                                {
                                    tempelement2.rect = new Rect(0, 0.5f, 1, 1);
                                }
                                else if(tranmode == 3)
                                {
                                    tempelement2.rect = new Rect(0,0,1,0.5f);
                                }

                                tempelement2.scale = Vector3.one;

                                temptp2.SetShow(tempelement2);
                                if (i == 8)
                                {
                                    centerelement2 = tempelement2;
                                    correctresult = correctresult + (tranintersectionnumber) + "," + (((i / 3) * 2) + 1);


                                }
                            }
                            else
                            {
                                // Cells outside the combined column draw one full picture with the
                                // regular panel.
                                GameObject temptile1 = Instantiate(panelprefab);
                                RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                                temprectile1.SetParent(NineBoxes[i], false);

                                PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                                Element tempelement1 = new Element();
                                tempelement1.color = tilecolor;
                                tempelement1.picture = tiletexture;
                                tempelement1.position = Vector2.zero;
                                tempelement1.rotation = Vector3.zero;
                                tempelement1.rect = new Rect(0, 0, 1, 1);
                                tempelement1.scale = Vector3.one;

                                temptp1.SetShow(tempelement1);
                            }

                        }
                        else if (trans2 == 1)
                        {
                            if (i / 3 == 2)
                            {
                                GameObject temptile1 = Instantiate(maskpanelprefab);
                                RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                                if (i == 8)
                                {
                                    temprectile1.SetParent(AnswerBoxes[answernumber], false);
                                    
                                }
                                else
                                {
                                    temprectile1.SetParent(NineBoxes[i], false);
                                }

                                MaskPanelPb temptp1 = temptile1.GetComponent<MaskPanelPb>();
                                Element tempelement1 = new Element();
                                tempelement1.color = tilecolor;
                                tempelement1.picture = picelements[picposition[(i % 3)]];
                                tempelement1.position = Vector2.zero;
                                tempelement1.rotation = Vector3.zero;
                                if(tranmode == 0)
                                {
                                    tempelement1.rect = new Rect(0, 0, 0.5f, 1);
                                }
                                else if(tranmode == 1)
                                {
                                    tempelement1.rect = new Rect(0.5f, 0, 1, 1);
                                }
                                else if(tranmode == 2)
                                {
                                    tempelement1.rect = new Rect(0, 0, 1, 0.5f);
                                }
                                else if(tranmode == 3)
                                {
                                    tempelement1.rect = new Rect(0, 0.5f, 1, 1);
                                }
                                tempelement1.scale = Vector3.one;

                                temptp1.SetShow(tempelement1);
                                if (i == 8)
                                {
                                    centerelement1 = tempelement1;
                                    // Bottom-row variant: pictures i%3 and i%3+3, so cell 8's key
                                    // is "c,2,c,5".
                                    correctresult += tranintersectionnumber + "," + (i % 3) + ",";
                                }

                                GameObject temptile2 = Instantiate(maskpanelprefab);
                                RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();
                                if (i == 8)
                                {
                                    temprectile2.SetParent(AnswerBoxes[answernumber], false);
                                    
                                }
                                else
                                {
                                    temprectile2.SetParent(NineBoxes[i], false);
                                }
                                MaskPanelPb temptp2 = temptile2.GetComponent<MaskPanelPb>();
                                Element tempelement2 = new Element();
                                tempelement2.color = tilecolor;
                                tempelement2.picture = picelements[picposition[((i % 3) + 3)]];
                                tempelement2.position = Vector2.zero;
                                tempelement1.rotation = Vector3.zero;

                                if(tranmode == 0)
                                {
                                    tempelement2.rect = new Rect(0.5f, 0, 1, 1);
                                }
                                else if(tranmode == 1)
                                {
                                    tempelement2.rect = new Rect(0,0, 0.5f, 1);
                                }
                                else if(tranmode == 2)
                                {
                                    tempelement2.rect = new Rect(0, 0.5f, 1, 1);
                                }
                                else if(tranmode == 3)
                                {
                                    tempelement2.rect = new Rect(0,0,1,0.5f);
                                }
                                tempelement2.scale = Vector3.one;

                                temptp2.SetShow(tempelement2);
                                if (i == 8)
                                {
                                    centerelement2 = tempelement2;
                                    correctresult = correctresult + (tranintersectionnumber) + "," + ((i % 3) + 3);
                                }
                            }
                            else
                            {
                                GameObject temptile1 = Instantiate(panelprefab);
                                RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                                temprectile1.SetParent(NineBoxes[i], false);

                                PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                                Element tempelement1 = new Element();
                                tempelement1.color = tilecolor;
                                tempelement1.picture = tiletexture;
                                tempelement1.position = Vector2.zero;
                                tempelement1.rotation = Vector3.zero;
                                tempelement1.rect = new Rect(0, 0, 1, 1);
                                tempelement1.scale = Vector3.one;

                                temptp1.SetShow(tempelement1);
                            }
                        }
                        #endregion
                    }


                    resultequal.Add(correctresult);//防止生成时和正确答案相等的情况

                    #region 备选项生成
                    // Distractors repeat one color in both halves, like the solution key, and draw
                    // each picture from 0-5. Only the drawn order is checked, and order matters
                    // here because the first picture always takes the first half.
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            int rand = -1;
                            if (trans1 < 2)//颜色恒等
                            {
                                rand = 0;
                            }
                            else
                            {
                                rand = Random.Range(0, 3);
                            }
                            int rand1 = Random.Range(0, 6);
                            int rand2 = Random.Range(0, 6);
                            // The key has the same four-part layout as correctresult, so Contains
                            // compares like with like.
                            string randresult = rand + "," + rand1 + "," + rand + "," + rand2;
                            while (resultequal.Contains(randresult))
                            {
                                if (trans1 < 2)//颜色恒等
                                {
                                    rand = 0;
                                }
                                else
                                {
                                    rand = Random.Range(0, 3);
                                }
                                rand1 = Random.Range(0, 6);
                                rand2 = Random.Range(0, 6);
                                randresult = rand + "," + rand1 + "," + rand + "," + rand2;
                            }
                            resultequal.Add(randresult);
                            tilecolor = colorstore[colorposition[rand]];

                            // The first picture is limited to the first half of tranmode and the
                            // second picture to the complementary half, as in the grid.
                            GameObject temptile1 = Instantiate(maskpanelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            temprectile1.SetParent(AnswerBoxes[i], false);

                            MaskPanelPb temptp1 = temptile1.GetComponent<MaskPanelPb>();
                            Element tempelement1 = new Element();
                            tempelement1.color = tilecolor;
                            tempelement1.picture = picelements[picposition[rand1]];
                                tempelement1.position = Vector2.zero;
                                tempelement1.rotation = Vector3.zero;
                                if(tranmode == 0)
                                {
                                    tempelement1.rect = new Rect(0, 0, 0.5f, 1);
                                }
                                else if(tranmode == 1)
                                {
                                    tempelement1.rect = new Rect(0.5f, 0, 1, 1);
                                }
                                else if(tranmode == 2)
                                {
                                    tempelement1.rect = new Rect(0, 0, 1, 0.5f);
                                }
                                else if(tranmode == 3)
                                {
                                    tempelement1.rect = new Rect(0, 0.5f, 1, 1);
                                }
                                tempelement1.scale = Vector3.one;

                                temptp1.SetShow(tempelement1);

                            GameObject temptile2 = Instantiate(maskpanelprefab);
                            RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();
                            temprectile2.SetParent(AnswerBoxes[i], false);
                            MaskPanelPb temptp2 = temptile2.GetComponent<MaskPanelPb>();
                            Element tempelement2 = new Element();
                            tempelement2.color = tilecolor;
                            tempelement2.picture = picelements[picposition[rand2]];
                                tempelement2.position = Vector2.zero;
                                tempelement2.rotation = Vector3.zero;

                                if(tranmode == 0)
                                {
                                    tempelement2.rect = new Rect(0.5f, 0, 1, 1);
                                }
                                else if(tranmode == 1)
                                {
                                    tempelement2.rect = new Rect(0,0, 0.5f, 1);
                                }
                                else if(tranmode == 2)
                                {
                                    tempelement2.rect = new Rect(0, 0.5f, 1, 1);
                                }
                                else if(tranmode == 3)
                                {
                                    tempelement2.rect = new Rect(0,0,1,0.5f);
                                }
                                tempelement2.scale = Vector3.one;

                                temptp2.SetShow(tempelement2);
                        }
                    }
                    #endregion

                    break;
                }
            // Mode 9: each cell stacks three frame pictures (layers j = 0, 1, 2), each with its
            // own color from lineframecolorstore. Color and frame indices are sums mod 3 over cell
            // and layer, so they shift from cell to cell, with an extra shift per row from the i/3
            // term.
            case 9:
                {
                    difficulty = 2;
                    resultequal.Clear();
                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        for(int j = 0;j<3;++j){
                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            if (i == 8)
                            {
                                temprectile1.SetParent(AnswerBoxes[answernumber], false);
                            }
                            else
                            {
                                temprectile1.SetParent(NineBoxes[i], false);
                            }

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            // With trans2 0, the color is (i+j)%3 and the frame is (i+j+i/3)%3.
                            // With trans2 1, the color is (i+j+i/3)%3 and the frame is (i+3-j)%3,
                            // where +3 keeps the operand non-negative.
                            if(trans2 == 0)
                            {
                                tempelement1.color = lineframecolorstore[lineframecolorposition[((i + j) % 3)]];
                                tempelement1.picture = picframe[picframeposition[((i + j + i/3) % 3)]];
                            }
                            else if(trans2 == 1){
                                tempelement1.color = lineframecolorstore[lineframecolorposition[((i +j+ i/3) % 3)]];
                                tempelement1.picture = picframe[picframeposition[((i + 3 - j) % 3)]];
                            }
                            
                            tempelement1.position = Vector2.zero;
                            tempelement1.rect = new Rect(0, 0, 1, 1);
                            tempelement1.scale = Vector3.one;

                            temptp1.SetShow(tempelement1);
                            // The key of cell 8 lists color,frame for each layer. With i = 8 and
                            // i/3 = 2, trans2 0 gives "2,1,0,2,1,0," and trans2 1 gives
                            // "1,2,2,1,0,0,", before the trailing comma is dropped.
                            if(i == 8)
                            {
                                if(trans2 == 0)
                                {
                                    correctresult+=(((i+j)%3))+","+(((i+j+i/3)%3))+",";
                                }
                                else if(trans2 == 1){
                                    correctresult+=(((i+j+i/3)%3))+","+(((i+3-j)%3))+",";
                                }
                                
                            }

                        }


                    }


                    // Cell 8 always appends three pairs, each ending in a comma, so there is
                    // always one trailing comma to drop. The result then matches the distractor
                    // keys, which have no trailing comma.
                    correctresult = correctresult.Remove(correctresult.Length - 1);
                    resultequal.Add(correctresult);//防止生成时和正确答案相等的情况

                    #region 备选项生成
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            // Each distractor takes two index lists, one for colors and one for
                            // frames. The key interleaves them as color,frame per layer, exactly
                            // like the solution key.
                            List<int> rand1 = Global.CreatRandomList(3, 3);
                            List<int> rand2 = Global.CreatRandomList(3, 3);
                            string randresult = rand1[0]+","+rand2[0]+","+rand1[1]+","+rand2[1]+","+rand1[2]+","+rand2[2];
                            while (resultequal.Contains(randresult))
                            {
                                rand1 = Global.CreatRandomList(3, 3);
                                rand2 = Global.CreatRandomList(3, 3);
                                randresult = rand1[0]+","+rand2[0]+","+rand1[1]+","+rand2[1]+","+rand1[2]+","+rand2[2];
                            }
                            resultequal.Add(randresult);
                            // Layer j of a distractor uses color rand1[j] and frame rand2[j],
                            // which mirrors how the key was built.
                            for(int j = 0;j<3;++j){


                                GameObject temptile1 = Instantiate(panelprefab);
                                RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                                temprectile1.SetParent(AnswerBoxes[i], false);

                                PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                                Element tempelement1 = new Element();
                                tempelement1.color = lineframecolorstore[lineframecolorposition[rand1[j]]];
                                tempelement1.picture = picframe[picframeposition[rand2[j]]];
                                tempelement1.position = Vector2.zero;
                                tempelement1.rect = new Rect(0, 0, 1, 1);
                                tempelement1.scale = Vector3.one;

                                temptp1.SetShow(tempelement1);

                            }
                        }
                    }

                    #endregion
                    break;
                }
            // Mode 10: each row shows an arrow, a mirror or cross, and the reflected arrow.
            // Directions are steps of 45 degrees, 0-7. mirrortypes holds one type per row. The
            // first two are drawn below 4, and the third comes from what remains of 0-4, so type
            // 4, the cross, can appear only in the bottom row.
            case 10://箭头镜像
                {
                    difficulty = 2;
                    List<int> mirrorcandidates = new List<int>() { 0, 1, 2, 3, 4 };
                    List<int> mirrortypes = Global.CreatRandomList(4, 2);
                    for (int i = 0; i < mirrortypes.Count; i++)
                    {
                        mirrorcandidates.Remove(mirrortypes[i]);
                    }
                    // Removing the first two types from the candidates means the third row never
                    // repeats them.
                    mirrortypes.Add(mirrorcandidates[Random.Range(0, mirrorcandidates.Count)]);
                    int arrowdirection = 0;
                    int arrowoffset = 0;
                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        // i/3 is the row, so all three cells of a row share one mirror type.
                        int mirrortype = mirrortypes[i / 3];
                        GameObject temptile1 = Instantiate(panelprefab);
                        RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                        if (i == 8)
                        {
                            temprectile1.SetParent(AnswerBoxes[answernumber], false);
                        }
                        else
                        {
                            temprectile1.SetParent(NineBoxes[i], false);
                        }

                        PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                        Element tempelement1 = new Element();
                        tempelement1.position = Vector2.zero;
                        // First column: a new random direction for the row. arrowoffset is reset,
                        // so only the bottom row can carry a shift.
                        if (i % 3 == 0)
                        {
                            tempelement1.picture = picarrow;
                            arrowoffset = 0;
                            // The draw is adjusted so the direction never lies along the row's
                            // mirror, where reflection would leave it unchanged. Type 0 skips 0
                            // and 4, type 1 skips 2 and 6, type 2 skips 1 and 5, and type 3 skips
                            // 3 and 7. Type 4 keeps only the even directions 0, 2, 4 and 6.
                            // Example, type 1: a draw of 5 becomes 6, then 7.
                            if (mirrortype == 4)
                            {
                                arrowdirection = Random.Range(0, 4);
                            }
                            else
                            {
                                arrowdirection = Random.Range(0, 6);
                            }
                            if (mirrortype == 0)
                            {
                                arrowdirection++;
                                if (arrowdirection > 3)
                                {
                                    arrowdirection++;
                                }
                            }
                            else if (mirrortype == 1)
                            {
                                if (arrowdirection > 1)
                                {
                                    arrowdirection++;
                                }
                                if (arrowdirection > 5)
                                {
                                    arrowdirection++;
                                }
                            }
                            else if (mirrortype == 2)
                            {
                                if (arrowdirection > 0)
                                {
                                    arrowdirection++;
                                }
                                if (arrowdirection > 4)
                                {
                                    arrowdirection++;
                                }
                            }
                            else if (mirrortype == 3)
                            {
                                if (arrowdirection > 2)
                                {
                                    arrowdirection++;
                                }
                            }
                            else if (mirrortype == 4)
                            {
                                arrowdirection *= 2;
                            }
                            // Only the first arrow of the bottom row (i = 6), and only an
                            // axis-aligned one (even step), may get shift 1 or 2. The shift moves
                            // the arrow's rect by 0.2 of the cell along x or y, depending on the
                            // direction.
                            if (i == 6 && arrowdirection != 1 && arrowdirection != 3 && arrowdirection != 5 && arrowdirection != 7)
                            {
                                arrowoffset = Random.Range(1, 3);
                            }
                            // The rotation is the step times 45 degrees.
                            tempelement1.rotation = new Vector3(0, 0, arrowdirection * 45);
                            // Shift rects offset the full cell rect by 0.2. For step 0, shift 1
                            // gives y from -0.2 to 0.8 and shift 2 gives y from 0.2 to 1.2. Steps
                            // 2, 4 and 6 turn this choice around the axes, and shift 2 is always
                            // the opposite move of shift 1.
                            if (arrowoffset == 0)
                            {
                                tempelement1.rect = new Rect(0, 0, 1, 1);
                            }
                            else if (arrowoffset == 1)
                            {
                                if (arrowdirection == 0)
                                {
                                    tempelement1.rect = new Rect(0, -0.2f, 1, 0.8f);
                                }
                                else if (arrowdirection == 2)
                                {
                                    tempelement1.rect = new Rect(0.2f, 0, 1.2f, 1);
                                }
                                else if (arrowdirection == 4)
                                {
                                    tempelement1.rect = new Rect(0, 0.2f, 1, 1.2f);
                                }
                                else if (arrowdirection == 6)
                                {
                                    tempelement1.rect = new Rect(-0.2f, 0, 0.8f, 1);
                                }
                            }
                            else if (arrowoffset == 2)
                            {
                                if (arrowdirection == 0)
                                {
                                    tempelement1.rect = new Rect(0, 0.2f, 1, 1.2f);
                                }
                                else if (arrowdirection == 2)
                                {
                                    tempelement1.rect = new Rect(-0.2f, 0, 0.8f, 1);
                                }
                                else if (arrowdirection == 4)
                                {
                                    tempelement1.rect = new Rect(0, -0.2f, 1, 0.8f);
                                }
                                else if (arrowdirection == 6)
                                {
                                    tempelement1.rect = new Rect(0.2f, 0, 1.2f, 1);
                                }
                            }
                            tempelement1.scale = Vector3.one;
                            tempelement1.color = new Color32(29, 73, 214, 255);
                        }
                        else if (i % 3 == 1)
                        {
                            // The middle column shows the row's mirror as picmirror rotated 45,
                            // 135, 90 or 0 degrees for types 0-3, or piccross for type 4.
                            if (mirrortype == 0)
                            {
                                tempelement1.picture = picmirror;
                                tempelement1.rotation = new Vector3(0, 0, 45);
                            }
                            else if (mirrortype == 1)
                            {
                                tempelement1.picture = picmirror;
                                tempelement1.rotation = new Vector3(0, 0, 135);
                            }
                            else if (mirrortype == 2)
                            {
                                tempelement1.picture = picmirror;
                                tempelement1.rotation = new Vector3(0, 0, 90);
                            }
                            else if (mirrortype == 3)
                            {
                                tempelement1.picture = picmirror;
                                tempelement1.rotation = new Vector3(0, 0, 0);
                            }
                            else if (mirrortype == 4)
                            {
                                tempelement1.picture = piccross;
                                tempelement1.rotation = new Vector3(0, 0, 0);
                            }
                            tempelement1.color = new Color32(29, 73, 214, 255);
                            tempelement1.rect = new Rect(0, 0, 1, 1);
                            tempelement1.scale = Vector3.one;
                        }
                        else if (i % 3 == 2)
                        {
                            // The third column reflects the first arrow through the row's mirror.
                            // Type 0 swaps 1 and 7, 2 and 6, 3 and 5. Type 1 swaps 0 and 4, 1 and
                            // 3, 5 and 7. Type 2 swaps 0 and 2, 3 and 7, 4 and 6. Type 3 swaps 0
                            // and 6, 1 and 5, 2 and 4. The cross swaps 0 and 4, 2 and 6. The
                            // directions a table leaves out are exactly those the first-column
                            // draw avoids.
                            tempelement1.picture = picarrow;
                            if (mirrortype == 0)
                            {
                                if (arrowdirection == 1)
                                {
                                    arrowdirection = 7;
                                }
                                else if (arrowdirection == 2)
                                {
                                    arrowdirection = 6;
                                }
                                else if (arrowdirection == 3)
                                {
                                    arrowdirection = 5;
                                }
                                else if (arrowdirection == 5)
                                {
                                    arrowdirection = 3;
                                }
                                else if (arrowdirection == 6)
                                {
                                    arrowdirection = 2;
                                }
                                else if (arrowdirection == 7)
                                {
                                    arrowdirection = 1;
                                }
                            }
                            else if (mirrortype == 1)
                            {
                                if (arrowdirection == 0)
                                {
                                    arrowdirection = 4;
                                }
                                else if (arrowdirection == 1)
                                {
                                    arrowdirection = 3;
                                }
                                else if (arrowdirection == 3)
                                {
                                    arrowdirection = 1;
                                }
                                else if (arrowdirection == 4)
                                {
                                    arrowdirection = 0;
                                }
                                else if (arrowdirection == 5)
                                {
                                    arrowdirection = 7;
                                }
                                else if (arrowdirection == 7)
                                {
                                    arrowdirection = 5;
                                }
                            }
                            else if (mirrortype == 2)
                            {
                                if (arrowdirection == 0)
                                {
                                    arrowdirection = 2;
                                }
                                else if (arrowdirection == 2)
                                {
                                    arrowdirection = 0;
                                }
                                else if (arrowdirection == 3)
                                {
                                    arrowdirection = 7;
                                }
                                else if (arrowdirection == 4)
                                {
                                    arrowdirection = 6;
                                }
                                else if (arrowdirection == 6)
                                {
                                    arrowdirection = 4;
                                }
                                else if (arrowdirection == 7)
                                {
                                    arrowdirection = 3;
                                }
                            }
                            else if (mirrortype == 3)
                            {
                                if (arrowdirection == 0)
                                {
                                    arrowdirection = 6;
                                }
                                else if (arrowdirection == 1)
                                {
                                    arrowdirection = 5;
                                }
                                else if (arrowdirection == 2)
                                {
                                    arrowdirection = 4;
                                }
                                else if (arrowdirection == 4)
                                {
                                    arrowdirection = 2;
                                }
                                else if (arrowdirection == 5)
                                {
                                    arrowdirection = 1;
                                }
                                else if (arrowdirection == 6)
                                {
                                    arrowdirection = 0;
                                }
                            }
                            else if (mirrortype == 4)
                            {
                                if (arrowdirection == 0)
                                {
                                    arrowdirection = 4;
                                }
                                else if (arrowdirection == 2)
                                {
                                    arrowdirection = 6;
                                }
                                else if (arrowdirection == 4)
                                {
                                    arrowdirection = 0;
                                }
                                else if (arrowdirection == 6)
                                {
                                    arrowdirection = 2;
                                }
                            }
                            // A mirror also reverses the shift, so shifts 1 and 2 swap, while the
                            // cross keeps the shift. The reflected direction of an even step is
                            // even under every table, so one of the shift rects below always
                            // applies.
                            if (arrowoffset != 0 && mirrortype != 4)
                            {
                                arrowoffset = arrowoffset == 1 ? 2 : 1;
                            }
                            if (arrowoffset == 0)
                            {
                                tempelement1.rect = new Rect(0, 0, 1, 1);
                            }
                            else if (arrowoffset == 1)
                            {
                                if (arrowdirection == 0)
                                {
                                    tempelement1.rect = new Rect(0, -0.2f, 1, 0.8f);
                                }
                                else if (arrowdirection == 2)
                                {
                                    tempelement1.rect = new Rect(0.2f, 0, 1.2f, 1);
                                }
                                else if (arrowdirection == 4)
                                {
                                    tempelement1.rect = new Rect(0, 0.2f, 1, 1.2f);
                                }
                                else if (arrowdirection == 6)
                                {
                                    tempelement1.rect = new Rect(-0.2f, 0, 0.8f, 1);
                                }
                            }
                            else if (arrowoffset == 2)
                            {
                                if (arrowdirection == 0)
                                {
                                    tempelement1.rect = new Rect(0, 0.2f, 1, 1.2f);
                                }
                                else if (arrowdirection == 2)
                                {
                                    tempelement1.rect = new Rect(-0.2f, 0, 0.8f, 1);
                                }
                                else if (arrowdirection == 4)
                                {
                                    tempelement1.rect = new Rect(0, -0.2f, 1, 0.8f);
                                }
                                else if (arrowdirection == 6)
                                {
                                    tempelement1.rect = new Rect(0.2f, 0, 1.2f, 1);
                                }
                            }
                            tempelement1.rotation = new Vector3(0, 0, arrowdirection * 45);
                            tempelement1.color = new Color32(29, 73, 214, 255);
                        }
                        tempelement1.scale = Vector3.one;
                        temptp1.SetShow(tempelement1);

                        if (i == 8)
                        {
                            centerelement1 = tempelement1;
                        }
                    }

                    #region 备选项生成
                    // Options encode an arrow as a value 0-7 taken from optiondirections. When the
                    // solution is unshifted, the value is simply a direction, and a value equal to
                    // the solution's direction is replaced by entry 7. Otherwise a value v means
                    // the even direction v or v-1 with shift 1 for even v and shift 2 for odd v.
                    // So v = 5 is direction 4 with shift 2, drawn as Rect(0,-0.2,1,0.8).
                    List<int> optiondirections = Global.CreatRandomList(8, 8);
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            temprectile1.SetParent(AnswerBoxes[i], false);

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            tempelement1.position = Vector2.zero;
                            tempelement1.picture = picarrow;
                            int optionoffset = 0;
                            int optiondirection = 0;
                            // Each slot i reads entry i, and entry 7 serves only as the spare
                            // replacement, since slots stop at index 5.
                            if (arrowoffset == 0)
                            {
                                if (optiondirections[i] == arrowdirection)
                                {
                                    tempelement1.rotation = new Vector3(0, 0, optiondirections[7] * 45);
                                }
                                else
                                {
                                    tempelement1.rotation = new Vector3(0, 0, optiondirections[i] * 45);
                                }
                            }
                            else if (optiondirections[i] == arrowdirection + arrowoffset / 2)
                            {
                                // In this encoding the solution is its direction plus shift/2.
                                // Integer division makes shift 1 add 0 and shift 2 add 1. A slot
                                // whose value matches the solution takes the spare entry 7
                                // instead.
                                optionoffset = optiondirections[7] % 2 == 0 ? 1 : 2;
                                optiondirection = optiondirections[7] - optionoffset + 1;
                                tempelement1.rotation = new Vector3(0, 0, optiondirection * 45);
                            }
                            else
                            {
                                // optionoffset is 1 for even v and 2 for odd v, and v -
                                // optionoffset + 1 gives v for even and v-1 for odd. The result is
                                // always an even direction, so one of the shift rects below
                                // applies.
                                optionoffset = optiondirections[i] % 2 == 0 ? 1 : 2;
                                optiondirection = optiondirections[i] - optionoffset + 1;
                                tempelement1.rotation = new Vector3(0, 0, optiondirection * 45);
                            }
                            if (optionoffset == 0)
                            {
                                tempelement1.rect = new Rect(0, 0, 1, 1);
                            }
                            else if (optionoffset == 1)
                            {
                                if (optiondirection == 0)
                                {
                                    tempelement1.rect = new Rect(0, -0.2f, 1, 0.8f);
                                }
                                else if (optiondirection == 2)
                                {
                                    tempelement1.rect = new Rect(0.2f, 0, 1.2f, 1);
                                }
                                else if (optiondirection == 4)
                                {
                                    tempelement1.rect = new Rect(0, 0.2f, 1, 1.2f);
                                }
                                else if (optiondirection == 6)
                                {
                                    tempelement1.rect = new Rect(-0.2f, 0, 0.8f, 1);
                                }
                            }
                            else if (optionoffset == 2)
                            {
                                if (optiondirection == 0)
                                {
                                    tempelement1.rect = new Rect(0, 0.2f, 1, 1.2f);
                                }
                                else if (optiondirection == 2)
                                {
                                    tempelement1.rect = new Rect(-0.2f, 0, 0.8f, 1);
                                }
                                else if (optiondirection == 4)
                                {
                                    tempelement1.rect = new Rect(0, -0.2f, 1, 0.8f);
                                }
                                else if (optiondirection == 6)
                                {
                                    tempelement1.rect = new Rect(0.2f, 0, 1.2f, 1);
                                }
                            }
                            // When the solution points diagonally it is never shifted, so the
                            // options are drawn unshifted as well.
                            if (arrowdirection == 1 || arrowdirection == 3 || arrowdirection == 5 || arrowdirection == 7)
                            {
                                tempelement1.rect = new Rect(0, 0, 1, 1);
                            }
                            tempelement1.scale = Vector3.one;
                            tempelement1.color = new Color32(29, 73, 214, 255);
                            temptp1.SetShow(tempelement1);
                        }
                    }
                    #endregion
                    break;
                }
            // Mode 11: each cell is a 2x2 grid of tiles, each tile in one of two paired colors
            // (paired as in mode 4). Cells 0, 1, 3 and 4 mark 2 or 3 random tiles. Every other
            // cell marks the tiles common to two earlier cells, and cell 8 keeps the tiles of cell
            // 2 that are also in cells 5, 6 and 7.
            case 11:
                {
                    difficulty = 2;

                    List<List<int>> resultequal11 = new List<List<int>>();
                    List<string> resultsequal11 = new List<string>();
                    // Marked tiles use the first color of the pair, and unmarked tiles use its
                    // partner.
                    Color32 tilecolor11_2 = comparecolorstore[comparecolorposition[0]];
                    Color32 tilecolor11_3;

                    if (comparecolorposition[0] % 2 == 0)
                    {
                        tilecolor11_3 = comparecolorstore[comparecolorposition[0] + 1];
                    }
                    else
                    {
                        tilecolor11_3 = comparecolorstore[comparecolorposition[0] - 1];
                    }


                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        // Each branch adds exactly one list in cell order, so resultequal11[i] is
                        // always cell i's set when its tiles are colored below. Later cells read
                        // only lists of lower index.
                        if (i == 0 || i == 1 || i == 3 || i == 4)
                        {
                            int cellcount = Random.Range(2, 4);
                            List<int> chosencells = Global.CreatRandomList(4, cellcount);
                            resultequal11.Add(chosencells);
                        }
                        else if (i == 2)
                        {
                            // Cell 2 keeps the tiles of cell 1 that cell 0 also marks, which is
                            // row 0's intersection. Likewise cell 5 is row 1's, cell 6 is column
                            // 0's (cells 0 and 3) and cell 7 is column 1's (cells 1 and 4).
                            List<int> listtemp1 = new List<int>();
                            for (int j = 0; j < resultequal11[1].Count; ++j)
                            {
                                if (resultequal11[0].Contains(resultequal11[1][j]))
                                {
                                    listtemp1.Add(resultequal11[1][j]);
                                }
                            }
                            resultequal11.Add(listtemp1);
                        }
                        else if (i == 5)
                        {
                            List<int> listtemp1 = new List<int>();
                            for (int j = 0; j < resultequal11[4].Count; ++j)
                            {
                                if (resultequal11[3].Contains(resultequal11[4][j]))
                                {
                                    listtemp1.Add(resultequal11[4][j]);
                                }
                            }
                            resultequal11.Add(listtemp1);
                        }
                        else if (i == 6)
                        {
                            List<int> listtemp1 = new List<int>();
                            for (int j = 0; j < resultequal11[3].Count; ++j)
                            {
                                if (resultequal11[0].Contains(resultequal11[3][j]))
                                {
                                    listtemp1.Add(resultequal11[3][j]);
                                }
                            }
                            resultequal11.Add(listtemp1);
                        }
                        else if (i == 7)
                        {
                            List<int> listtemp1 = new List<int>();
                            for (int j = 0; j < resultequal11[4].Count; ++j)
                            {
                                if (resultequal11[1].Contains(resultequal11[4][j]))
                                {
                                    listtemp1.Add(resultequal11[4][j]);
                                }
                            }
                            resultequal11.Add(listtemp1);
                        }

                        else if (i == 8)
                        {
                            // Cell 8 must lie in cells 2, 5, 6 and 7, so it holds the tiles marked
                            // in all four random cells. Example: cells 0, 1, 3 and 4 marking
                            // {0,1,2}, {1,2}, {2,3,1} and {1,3} leave cell 8 with {1}.
                            List<int> listtemp1 = new List<int>();
                            for (int j = 0; j < resultequal11[2].Count; ++j)
                            {
                                if (resultequal11[5].Contains(resultequal11[2][j]) &&
                                    resultequal11[6].Contains(resultequal11[2][j]) &&
                                    resultequal11[7].Contains(resultequal11[2][j]))
                                {
                                    listtemp1.Add(resultequal11[2][j]);
                                }
                            }
                            resultequal11.Add(listtemp1);
                            // listtemp1 is sorted after being added, but it is the same list
                            // object, so resultequal11[8] is sorted too, and the key string does
                            // not depend on draw order.
                            listtemp1.Sort();
                            resultsequal11.Add(Global.ArrayToString(listtemp1));
                        }

                        // Every cell draws all four tiles. Membership only picks between the two
                        // colors, so an empty set shows four unmarked tiles.
                        for (int j = 0; j < 4; ++j)
                        {
                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            if (i == 8)
                            {
                                temprectile1.SetParent(AnswerBoxes[answernumber], false);

                            }
                            else
                            {
                                temprectile1.SetParent(NineBoxes[i], false);
                            }

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            if (resultequal11[i].Contains(j))
                            {
                                tempelement1.color = tilecolor11_2;
                            }
                            else
                            {
                                tempelement1.color = tilecolor11_3;
                            }
                            tempelement1.picture = Global.LoadSprite("Textures/bgtile");
                            tempelement1.position = Vector2.zero;
                            tempelement1.rotation = Vector3.zero;

                            // GetLocate_4(j) supplies tile j's rect inside the cell. With trans2 0
                            // the tiles are scaled to 0.9, which leaves gaps between them.
                            tempelement1.rect = GetLocate_4(j);

                            if (trans2 == 0)
                            {
                                tempelement1.scale = Vector3.one * 0.9f;
                            }
                            else
                            {
                                tempelement1.scale = Vector3.one;
                            }

                            temptp1.SetShow(tempelement1);

                        }
                    }

                    #region 备选项生成
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {

                            // Distractors mark 0-4 tiles (Random.Range(0,5)) and are sorted and
                            // keyed like the solution. With sixteen possible subsets, a new one is
                            // always found for the remaining slots.
                            int cellcount = Random.Range(0, 5);
                            List<int> chosencells = Global.CreatRandomList(4, cellcount);
                            chosencells.Sort();
                            while (resultsequal11.Contains(Global.ArrayToString(chosencells)))
                            {
                                chosencells.Clear();
                                cellcount = Random.Range(0, 5);
                                chosencells = Global.CreatRandomList(4, cellcount);
                                chosencells.Sort();

                            }
                            resultsequal11.Add(Global.ArrayToString(chosencells));

                            // After the solution at index 0, the k-th distractor key sits at
                            // resultsequal11[k]. Slots before answernumber are the first, second
                            // and later distractors, and slots after it are shifted by one. So
                            // slot i's key is at i+1 when i < answernumber and at i otherwise,
                            // which is the key just added.
                            int optionindex = i < answernumber ? i + 1 : i;
                            for (int j = 0; j < 4; ++j)
                            {
                                GameObject temptile1 = Instantiate(panelprefab);
                                RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();

                                temprectile1.SetParent(AnswerBoxes[i], false);

                                PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                                Element tempelement1 = new Element();
                                // The tile test searches the key string for the text of j. This
                                // relies on the tile numbers 0-3 being single digits.
                                if (resultsequal11[optionindex].Contains(j.ToString()))
                                {
                                    tempelement1.color = tilecolor11_2;
                                }
                                else
                                {
                                    tempelement1.color = tilecolor11_3;
                                }
                                tempelement1.picture = Global.LoadSprite("Textures/bgtile");
                                tempelement1.position = Vector2.zero;
                                tempelement1.rotation = Vector3.zero;

                                tempelement1.rect = GetLocate_4(j);

                                if (trans2 == 0)
                                {
                                    tempelement1.scale = Vector3.one * 0.9f;
                                }
                                else
                                {
                                    tempelement1.scale = Vector3.one;
                                }

                                temptp1.SetShow(tempelement1);

                            }
                        }
                    }
                    #endregion
                    break;
                }
            // Mode 12: the same intersection rule as mode 11, applied to a 3x3 tile grid.
            case 12:
                {
                    difficulty = 2;

                    List<List<int>> resultequal11 = new List<List<int>>();
                    List<string> resultsequal11 = new List<string>();
                    Color32 tilecolor11_2 = comparecolorstore[comparecolorposition[0]];
                    Color32 tilecolor11_3;

                    if (comparecolorposition[0] % 2 == 0)
                    {
                        tilecolor11_3 = comparecolorstore[comparecolorposition[0] + 1];
                    }
                    else
                    {
                        tilecolor11_3 = comparecolorstore[comparecolorposition[0] - 1];
                    }


                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        if (i == 0 || i == 1 || i == 3 || i == 4)
                        {
                            // Random.Range(5, 9) marks 5-8 of the 9 tiles in each random cell.
                            int cellcount = Random.Range(5, 9);
                            List<int> chosencells = Global.CreatRandomList(9, cellcount);
                            resultequal11.Add(chosencells);
                        }
                        else if (i == 2)
                        {
                            List<int> listtemp1 = new List<int>();
                            for (int j = 0; j < resultequal11[1].Count; ++j)
                            {
                                if (resultequal11[0].Contains(resultequal11[1][j]))
                                {
                                    listtemp1.Add(resultequal11[1][j]);
                                }
                            }
                            resultequal11.Add(listtemp1);
                        }
                        else if (i == 5)
                        {
                            List<int> listtemp1 = new List<int>();
                            for (int j = 0; j < resultequal11[4].Count; ++j)
                            {
                                if (resultequal11[3].Contains(resultequal11[4][j]))
                                {
                                    listtemp1.Add(resultequal11[4][j]);
                                }
                            }
                            resultequal11.Add(listtemp1);
                        }
                        else if (i == 6)
                        {
                            List<int> listtemp1 = new List<int>();
                            for (int j = 0; j < resultequal11[3].Count; ++j)
                            {
                                if (resultequal11[0].Contains(resultequal11[3][j]))
                                {
                                    listtemp1.Add(resultequal11[3][j]);
                                }
                            }
                            resultequal11.Add(listtemp1);
                        }
                        else if (i == 7)
                        {
                            List<int> listtemp1 = new List<int>();
                            for (int j = 0; j < resultequal11[4].Count; ++j)
                            {
                                if (resultequal11[1].Contains(resultequal11[4][j]))
                                {
                                    listtemp1.Add(resultequal11[4][j]);
                                }
                            }
                            resultequal11.Add(listtemp1);
                        }

                        else if (i == 8)
                        {
                            List<int> listtemp1 = new List<int>();
                            for (int j = 0; j < resultequal11[2].Count; ++j)
                            {
                                // Cell 8 again holds the tiles marked in all four random cells.
                                // Example: {0-4}, {2-7}, {1-5} and {3-8} leave {3,4}.
                                if (resultequal11[5].Contains(resultequal11[2][j]) &&
                                    resultequal11[6].Contains(resultequal11[2][j]) &&
                                    resultequal11[7].Contains(resultequal11[2][j]))
                                {
                                    listtemp1.Add(resultequal11[2][j]);
                                }
                            }
                            resultequal11.Add(listtemp1);
                            listtemp1.Sort();
                            resultsequal11.Add(Global.ArrayToString(listtemp1));
                        }

                        // Nine tiles per cell, placed by GetLocate_9.
                        for (int j = 0; j < 9; ++j)
                        {
                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            if (i == 8)
                            {
                                temprectile1.SetParent(AnswerBoxes[answernumber], false);

                            }
                            else
                            {
                                temprectile1.SetParent(NineBoxes[i], false);
                            }

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            if (resultequal11[i].Contains(j))
                            {
                                tempelement1.color = tilecolor11_2;
                            }
                            else
                            {
                                tempelement1.color = tilecolor11_3;
                            }
                            tempelement1.picture = Global.LoadSprite("Textures/bgtile");
                            tempelement1.position = Vector2.zero;
                            tempelement1.rotation = Vector3.zero;

                            tempelement1.rect = GetLocate_9(j);

                            if (trans2 == 0)
                            {
                                tempelement1.scale = Vector3.one * 0.9f;
                            }
                            else
                            {
                                tempelement1.scale = Vector3.one;
                            }

                            temptp1.SetShow(tempelement1);

                        }
                    }

                    #region 备选项生成
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {

                            // Random.Range(0,10) lets a distractor mark anywhere from no tile to
                            // all nine.
                            int cellcount = Random.Range(0, 10);
                            List<int> chosencells = Global.CreatRandomList(9, cellcount);
                            chosencells.Sort();
                            while (resultsequal11.Contains(Global.ArrayToString(chosencells)))
                            {
                                chosencells.Clear();
                                cellcount = Random.Range(0, 10);
                                chosencells = Global.CreatRandomList(9, cellcount);
                                chosencells.Sort();

                            }
                            resultsequal11.Add(Global.ArrayToString(chosencells));

                            // Same slot-to-key mapping as mode 11: the key just added sits at i+1
                            // before the answer slot and at i after it.
                            int optionindex = i < answernumber ? i + 1 : i;
                            for (int j = 0; j < 9; ++j)
                            {
                                GameObject temptile1 = Instantiate(panelprefab);
                                RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();

                                temprectile1.SetParent(AnswerBoxes[i], false);

                                PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                                Element tempelement1 = new Element();
                                // The digit search on the key string still applies, because tile
                                // numbers stay below 10.
                                if (resultsequal11[optionindex].Contains(j.ToString()))
                                {
                                    tempelement1.color = tilecolor11_2;
                                }
                                else
                                {
                                    tempelement1.color = tilecolor11_3;
                                }
                                tempelement1.picture = Global.LoadSprite("Textures/bgtile");
                                tempelement1.position = Vector2.zero;
                                tempelement1.rotation = Vector3.zero;

                                tempelement1.rect = GetLocate_9(j);

                                if (trans2 == 0)
                                {
                                    tempelement1.scale = Vector3.one * 0.9f;
                                }
                                else
                                {
                                    tempelement1.scale = Vector3.one;
                                }

                                temptp1.SetShow(tempelement1);

                            }
                        }
                    }
                    #endregion
                    break;
                }
            // Mode 13: the same intersection rule on a 4x4 tile grid.
            case 13:
                {
                    difficulty = 2;

                    List<List<int>> resultequal11 = new List<List<int>>();
                    List<string> resultsequal11 = new List<string>();
                    Color32 tilecolor11_2 = comparecolorstore[comparecolorposition[0]];
                    Color32 tilecolor11_3;

                    if (comparecolorposition[0] % 2 == 0)
                    {
                        tilecolor11_3 = comparecolorstore[comparecolorposition[0] + 1];
                    }
                    else
                    {
                        tilecolor11_3 = comparecolorstore[comparecolorposition[0] - 1];
                    }


                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        if (i == 0 || i == 1 || i == 3 || i == 4)
                        {
                            // Random.Range(8, 16) marks 8-15 of the 16 tiles in each random cell.
                            int cellcount = Random.Range(8, 16);
                            List<int> chosencells = Global.CreatRandomList(16, cellcount);
                            resultequal11.Add(chosencells);
                        }
                        else if (i == 2)
                        {
                            List<int> listtemp1 = new List<int>();
                            for (int j = 0; j < resultequal11[1].Count; ++j)
                            {
                                if (resultequal11[0].Contains(resultequal11[1][j]))
                                {
                                    listtemp1.Add(resultequal11[1][j]);
                                }
                            }
                            resultequal11.Add(listtemp1);
                        }
                        else if (i == 5)
                        {
                            List<int> listtemp1 = new List<int>();
                            for (int j = 0; j < resultequal11[4].Count; ++j)
                            {
                                if (resultequal11[3].Contains(resultequal11[4][j]))
                                {
                                    listtemp1.Add(resultequal11[4][j]);
                                }
                            }
                            resultequal11.Add(listtemp1);
                        }
                        else if (i == 6)
                        {
                            List<int> listtemp1 = new List<int>();
                            for (int j = 0; j < resultequal11[3].Count; ++j)
                            {
                                if (resultequal11[0].Contains(resultequal11[3][j]))
                                {
                                    listtemp1.Add(resultequal11[3][j]);
                                }
                            }
                            resultequal11.Add(listtemp1);
                        }
                        else if (i == 7)
                        {
                            List<int> listtemp1 = new List<int>();
                            for (int j = 0; j < resultequal11[4].Count; ++j)
                            {
                                if (resultequal11[1].Contains(resultequal11[4][j]))
                                {
                                    listtemp1.Add(resultequal11[4][j]);
                                }
                            }
                            resultequal11.Add(listtemp1);
                        }

                        else if (i == 8)
                        {
                            List<int> listtemp1 = new List<int>();
                            for (int j = 0; j < resultequal11[2].Count; ++j)
                            {
                                if (resultequal11[5].Contains(resultequal11[2][j]) &&
                                    resultequal11[6].Contains(resultequal11[2][j]) &&
                                    resultequal11[7].Contains(resultequal11[2][j]))
                                {
                                    listtemp1.Add(resultequal11[2][j]);
                                }
                            }
                            resultequal11.Add(listtemp1);
                            listtemp1.Sort();
                            resultsequal11.Add(Global.ArrayToString(listtemp1));
                        }

                        for (int j = 0; j < 16; ++j)
                        {
                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            if (i == 8)
                            {
                                temprectile1.SetParent(AnswerBoxes[answernumber], false);

                            }
                            else
                            {
                                temprectile1.SetParent(NineBoxes[i], false);
                            }

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            if (resultequal11[i].Contains(j))
                            {
                                tempelement1.color = tilecolor11_2;
                            }
                            else
                            {
                                tempelement1.color = tilecolor11_3;
                            }
                            tempelement1.picture = Global.LoadSprite("Textures/bgtile");
                            tempelement1.position = Vector2.zero;
                            tempelement1.rotation = Vector3.zero;

                            tempelement1.rect = GetLocate_16(j);

                            if (trans2 == 0)
                            {
                                tempelement1.scale = Vector3.one * 0.9f;
                            }
                            else
                            {
                                tempelement1.scale = Vector3.one;
                            }

                            temptp1.SetShow(tempelement1);

                        }
                    }

                    #region 备选项生成
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {

                            // Distractors mark 0-16 tiles. Tile numbers now reach 15, and the
                            // tiles are colored from chosencells itself rather than from a key
                            // string.
                            int cellcount = Random.Range(0, 17);
                            List<int> chosencells = Global.CreatRandomList(16, cellcount);
                            chosencells.Sort();
                            while (resultsequal11.Contains(Global.ArrayToString(chosencells)))
                            {
                                chosencells.Clear();
                                cellcount = Random.Range(0, 17);
                                chosencells = Global.CreatRandomList(16, cellcount);
                                chosencells.Sort();

                            }
                            resultsequal11.Add(Global.ArrayToString(chosencells));

                            for (int j = 0; j < 16; ++j)
                            {
                                GameObject temptile1 = Instantiate(panelprefab);
                                RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();

                                temprectile1.SetParent(AnswerBoxes[i], false);

                                PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                                Element tempelement1 = new Element();
                                // Testing the list directly avoids matching a digit inside a
                                // two-digit tile number.
                                if (chosencells.Contains(j))
                                {
                                    tempelement1.color = tilecolor11_2;
                                }
                                else
                                {
                                    tempelement1.color = tilecolor11_3;
                                }
                                tempelement1.picture = Global.LoadSprite("Textures/bgtile");
                                tempelement1.position = Vector2.zero;
                                tempelement1.rotation = Vector3.zero;

                                tempelement1.rect = GetLocate_16(j);

                                if (trans2 == 0)
                                {
                                    tempelement1.scale = Vector3.one * 0.9f;
                                }
                                else
                                {
                                    tempelement1.scale = Vector3.one;
                                }

                                temptp1.SetShow(tempelement1);

                            }
                        }
                    }
                    #endregion
                    break;
                }
            // Mode 14: a 2x2 grid of diagonal strokes, each unrotated or turned 90 degrees, stored
            // as bits in tempresultequal. After each cell the bits at the flip positions toggle,
            // the last cell of each row also toggles one extra tile, and the flip positions then
            // move one step round the grid. The pattern therefore changes from cell to cell.
            case 14:
                {
                    difficulty = 3;
                    resultequal.Clear();

                    Color32 diagonalcolor = comparecolorstore[comparecolorposition[0]];
                    List<int> tempresultequal =  new List<int>();

                    // The starting bits are the parities of foldscaleposition1, so [2,0,3,1] gives
                    // [0,0,1,1].
                    for (int i = 0; i < foldscaleposition1.Count; ++i)
                    {
                        tempresultequal.Add(foldscaleposition1[i]%2);
                    }
                    // flipcount is 1 or 2, and the flip positions are the first one or two entries
                    // of foldscaleposition2.
                    int flipcount = Random.Range(1,3);
                    List<int> flipcells = new List<int>();

                    for (int i = 0; i < flipcount; ++i)
                    {
                        flipcells.Add(foldscaleposition2[i]);
                    }
                    // flipdirection 0 or 1 selects which way the flip positions move round the
                    // grid after each cell.
                    int flipdirection = Random.Range(0,2);

                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        for(int j = 0;j<tempresultequal.Count;++j)
                        {
                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            if (i == 8)
                            {
                                temprectile1.SetParent(AnswerBoxes[answernumber], false);
                                // The key is recorded while cell 8 is drawn, from the bits it
                                // shows, before the toggles that follow it.
                                resultequal.Add(Global.ArrayToString(tempresultequal));
                            }
                            else
                            {
                                temprectile1.SetParent(NineBoxes[i], false);
                            }

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            tempelement1.color = diagonalcolor;
                            tempelement1.picture = picdiagonal;
                            tempelement1.position = Vector2.zero;

                            // Bit 0 draws the stroke as loaded and bit 1 turns it 90 degrees, so
                            // the key bits map directly to stroke orientations.
                            if(tempresultequal[j] == 0)
                            {
                                tempelement1.rotation = Vector3.zero;
                            }
                            else{
                                tempelement1.rotation = new Vector3(0,0,90);
                            }

                            tempelement1.rect = GetLocate_4(j);
                            tempelement1.scale = Vector3.one;

                            temptp1.SetShow(tempelement1);

                            
                        }


                        // Toggles each flip position: (b+1)%2 turns 0 into 1 and 1 into 0.
                        for (int j = 0; j < flipcells.Count; ++j)
                        {
                            tempresultequal[flipcells[j]] = tempresultequal[flipcells[j]] + 1;
                            tempresultequal[flipcells[j]] %= 2;
                        }
                        // At the end of each row one more tile outside the flip positions toggles.
                        // With at most two flip positions among four tiles, a free tile always
                        // exists, so the redraw loop ends.
                        if(i % 3 == 2)
                        {
                            int extraflipcell = Random.Range(0, 4);
                            while (flipcells.Contains(extraflipcell))
                            {
                                extraflipcell = Random.Range(0, 4);
                            }
                            tempresultequal[extraflipcell]++;
                            tempresultequal[extraflipcell] %= 2;
                        }

                        // Each flip position then moves one step along the cycle 0, 1, 3, 2
                        // (flipdirection 0) or along its reverse 0, 2, 3, 1 (flipdirection 1).
                        // Example: positions [0, 3] with direction 0 become [1, 2]. Both positions
                        // move the same way, so they stay distinct.
                        for (int j = 0; j < flipcells.Count; ++j)
                        {
                            if(flipdirection == 0)
                            {
                                if(flipcells[j] == 0)
                                {
                                    flipcells[j] = 1;
                                }
                                else if(flipcells[j] == 1)
                                {
                                    flipcells[j] = 3;
                                }
                                else if(flipcells[j] == 3)
                                {
                                    flipcells[j] = 2;
                                }
                                else if(flipcells[j] == 2)
                                {
                                    flipcells[j] = 0;
                                }
                            }
                            else if(flipdirection == 1)
                            {
                                if(flipcells[j] == 0)
                                {
                                    flipcells[j] = 2;
                                }
                                else if(flipcells[j] == 2)
                                {
                                    flipcells[j] = 3;
                                }
                                else if(flipcells[j] == 3)
                                {
                                    flipcells[j] = 1;
                                }
                                else if(flipcells[j] == 1)
                                {
                                    flipcells[j] = 0;
                                }
                            }
                            
                            
                        }
                    }

                    #region 备选项生成
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            // Distractor bits are four values drawn below 8, reduced mod 2. Only
                            // sixteen patterns exist, and each is redrawn until its key is new.
                            List<int> tempresultequal2 = Global.CreatRandomList(8, 4);
                            for (int j = 0; j < tempresultequal2.Count; ++j)
                            {
                                tempresultequal2[j] %= 2;
                            }

                            while (resultequal.Contains(Global.ArrayToString(tempresultequal2)))
                            {
                                tempresultequal2.Clear();
                                tempresultequal2 = Global.CreatRandomList(8, 4);
                                for (int j = 0; j < tempresultequal2.Count; ++j)
                                {
                                    tempresultequal2[j] %= 2;
                                }

                            }
                            resultequal.Add(Global.ArrayToString(tempresultequal2));
                            // Each option draws four strokes, bit j deciding the rotation of tile
                            // j, as in the grid.
                            for(int j = 0;j<4;++j)
                            {
                                GameObject temptile1 = Instantiate(panelprefab);
                                RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();

                                temprectile1.SetParent(AnswerBoxes[i], false);

                                PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                                Element tempelement1 = new Element();
                                
                                tempelement1.color = diagonalcolor;
                                tempelement1.picture = picdiagonal;
                                tempelement1.position = Vector2.zero;

                                if(tempresultequal2[j] == 0)
                                {
                                    tempelement1.rotation = Vector3.zero;
                                }
                                else{
                                    tempelement1.rotation = new Vector3(0,0,90);
                                }

                                tempelement1.rect = GetLocate_4(j);
                                tempelement1.scale = Vector3.one;

                                temptp1.SetShow(tempelement1);

                            }

                        }
                    }

                    #endregion
                    break;
                }
            // Mode 15: each cell draws an anchor picture plus a figure of Segments from the lists
            // that InitLineList fills. mode1 holds two segments from the lists of two anchor dots,
            // plus two more from listline4 (trans2 0) or one from listline5 (trans2 1). After each
            // cell every index steps forward or back by one, so cell i shows each starting index
            // moved i steps.
            case 15:
                {
                    difficulty = 4;
                    // InitLineList runs before any listline list is indexed, because every later
                    // choice reads those lists.
                    InitLineList();
                    Color32 linecolor = new Color32(234,150,140,255);
                    List<List<Segment>> resultequal19 = new List<List<Segment>>();
                    // tempdot and tempdot2 are foldscaleposition1's first two entries, each
                    // selecting one of listline0-3. The indices into those lists run 0-4, so each
                    // list needs five entries.
                    int tempdot = foldscaleposition1[0];
                    int tempdot2 = foldscaleposition1[1];
                    int position1 = 0;
                    int position2 = 0;
                    int shape1trans1 = Random.Range(0,5);
                    int shape1trans2 = Random.Range(0,5);
                    int shape2number = 0;
                    int shape2number2 = 0;
                    int shape2trans1 = Random.Range(0,2);
                    int shape2trans2 = Random.Range(0,2);
                    int shape3trans1 = Random.Range(0,2);
                    int shape3trans2 = Random.Range(0,2);

                    if(trans2 == 0)
                    {
                        // With trans2 0, two positions below 8 pick listline4 entries. Otherwise
                        // one position 0-3 picks a listline5 entry.
                        List<int> positions = Global.CreatRandomList(2*4 , 2);
                        position1 = positions[0];
                        position2 = positions[1];
                        shape2number = position1;
                        shape2number2 = position2;
                    }
                    else 
                    {
                        position1 = Random.Range(0,4);
                        shape2number = position1;
                    }

                    // mode1 is built once here and then updated in place after every cell, entry
                    // by entry.
                    List<Segment> mode1 = new List<Segment>();
                    if(tempdot == 0)
                    {
                        mode1.Add(listline0[shape1trans1]);
                    }
                    else if(tempdot == 1)
                    {
                        mode1.Add(listline1[shape1trans1]);
                    }
                    else if(tempdot == 2)
                    {
                        mode1.Add(listline2[shape1trans1]);
                    }
                    else if(tempdot == 3)
                    {
                        mode1.Add(listline3[shape1trans1]);
                    }

                    if(tempdot2 == 0)
                    {
                        mode1.Add(listline0[shape1trans2]);
                    }
                    else if(tempdot2 == 1)
                    {
                        mode1.Add(listline1[shape1trans2]);
                    }
                    else if(tempdot2 == 2)
                    {
                        mode1.Add(listline2[shape1trans2]);
                    }
                    else if(tempdot2 == 3)
                    {
                        mode1.Add(listline3[shape1trans2]);
                    }



                    if(trans2 == 0)
                    {

                        mode1.Add(listline4[shape2number]);
                        mode1.Add(listline4[shape2number2]);
                    }
                    else
                    {
                        mode1.Add(listline5[shape2number]);
                    }


                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        GameObject temptile1 = Instantiate(panelprefab);
                        RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                        if(i == 8)
                        {
                            temprectile1.SetParent(AnswerBoxes[answernumber],false);
                        }
                        else
                        {
                            temprectile1.SetParent(NineBoxes[i],false);
                        }
                        
                        PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                        Element tempelement1 = new Element();
                        tempelement1.color = linecolor;
                        tempelement1.picture = picanchorpoint;
                        tempelement1.position = Vector2.zero;
                        tempelement1.rotation = Vector3.zero;
                        tempelement1.rect = new Rect(0,0,1,1);
                        tempelement1.scale = Vector3.one;

                        temptp1.SetShow(tempelement1);


                        GameObject temptile2 = Instantiate(linepanelprefab);
                        RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();
                        if(i == 8)
                        {
                            temprectile2.SetParent(AnswerBoxes[answernumber],false);
                            // The solution's segments are copied at cell 8, because mode1 is
                            // modified in place after each cell. Storing mode1 itself would let
                            // the stored key change along with later edits.
                            resultequal19.Add(new List<Segment>(mode1));
                        }
                        else
                        {
                            temprectile2.SetParent(NineBoxes[i],false);
                        }
                        // The line panel is scaled to 0.85 inside its holder, while the anchor
                        // panel keeps full size.
                        temprectile2.localScale = new Vector3(0.85f,0.85f,0.85f);
                        DrawLine tempdrawline = temptile2.GetComponent<DrawLine>();
                        tempdrawline.Draw(mode1,temprectile2);

                        // Adding 4 mod 5 is one step back, so 0 becomes (0+4)%5 = 4. Each index
                        // therefore walks forward or back by one per cell, and cell 8's index is
                        // the start plus or minus 8 mod 5. For example, start 3 walking forward
                        // gives (3+8)%5 = 1.
                        if(shape2trans1 == 0)
                        {
                            shape1trans1 ++;
                            shape1trans1 %= 5;
                        }
                        else
                        {
                            shape1trans1 += 4;
                            shape1trans1 %= 5;
                        }

                        // mode1[0] and mode1[1] are replaced rather than appended, so the list
                        // keeps its three or four entries.
                        if(tempdot == 0)
                        {
                            mode1[0] = listline0[shape1trans1];
                        }
                        else if(tempdot == 1)
                        {
                            mode1[0] = listline1[shape1trans1];
                        }
                        else if(tempdot == 2)
                        {
                            mode1[0] = listline2[shape1trans1];
                        }
                        else if(tempdot == 3)
                        {
                            mode1[0] = listline3[shape1trans1];
                        }

                        if(shape2trans2 == 0)
                        {
                            shape1trans2 ++;
                            shape1trans2 %= 5;
                        }
                        else
                        {
                            shape1trans2 += 4;
                            shape1trans2 %= 5;
                        }
                        

                        if(tempdot2 == 0)
                        {
                            mode1[1] = listline0[shape1trans2];
                        }
                        else if(tempdot2 == 1)
                        {
                            mode1[1] = listline1[shape1trans2];
                        }
                        else if(tempdot2 == 2)
                        {
                            mode1[1] = listline2[shape1trans2];
                        }
                        else if(tempdot2 == 3)
                        {
                            mode1[1] = listline3[shape1trans2];
                        }

                        // The listline4 indices step by one mod 8 (adding 7 is a step back), and
                        // the listline5 index steps by one mod 4 (adding 3 is a step back).
                        if(trans2 == 0)
                        {
                            if(shape3trans1 == 0)
                            {
                                shape2number ++;
                                shape2number %= 8;
                            }
                            else
                            {
                                shape2number += 7;
                                shape2number %= 8;
                            }
                            mode1[2] = listline4[shape2number];

                            if(shape3trans2 == 0)
                            {
                                shape2number2 ++;
                                shape2number2 %= 8;
                            }
                            else
                            {
                                shape2number2 += 7;
                                shape2number2 %= 8;
                            }
                            mode1[3] = listline4[shape2number2];
                        }
                        else
                        {
                            if(shape3trans1 == 0)
                            {
                                shape2number ++;
                                shape2number %= 4;
                            }
                            else
                            {
                                shape2number += 3;
                                shape2number %= 4;
                            }
                            mode1[2] = listline5[shape2number];

                        }
                    }
                    int resultequallist19 = 0;
                    if(trans2 == 0)
                    {
                        resultequallist19 = 4;
                    }
                    else
                    {
                        resultequallist19 = 3;
                    }

                    #region 备选项生成
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            // Each distractor picks a random entry from each of the same lists, so
                            // it has the same number and kind of segments as the solution.
                            List<Segment> mode2 = new List<Segment>();
                            if(tempdot == 0)
                            {
                                mode2.Add(listline0[Random.Range(0,listline0.Count)]);
                            }
                            else if(tempdot == 1)
                            {
                                mode2.Add(listline1[Random.Range(0,listline1.Count)]);
                            }
                            else if(tempdot == 2)
                            {
                                mode2.Add(listline2[Random.Range(0,listline2.Count)]);
                            }
                            else if(tempdot == 3)
                            {
                                mode2.Add(listline3[Random.Range(0,listline3.Count)]);
                            }

                            if(tempdot2 == 0)
                            {
                                mode2.Add(listline0[Random.Range(0,listline0.Count)]);
                            }
                            else if(tempdot2 == 1)
                            {
                                mode2.Add(listline1[Random.Range(0,listline1.Count)]);
                            }
                            else if(tempdot2 == 2)
                            {
                                mode2.Add(listline2[Random.Range(0,listline2.Count)]);
                            }
                            else if(tempdot2 == 3)
                            {
                                mode2.Add(listline3[Random.Range(0,listline3.Count)]);
                            }
                            if(trans2 == 0)
                            {

                                mode2.Add(listline4[Random.Range(0,listline4.Count)]);
                                mode2.Add(listline4[Random.Range(0,listline4.Count)]);
                            }
                            else
                            {
                                mode2.Add(listline5[Random.Range(0,listline5.Count)]);
                            }

                            // The whole figure is rebuilt while CheckContainLine reports a match
                            // with the solution or an earlier distractor.
                            while(CheckContainLine(resultequal19,mode2))
                            {
                                mode2.Clear();

                                if(tempdot == 0)
                                {
                                    mode2.Add(listline0[Random.Range(0,listline0.Count)]);
                                }
                                else if(tempdot == 1)
                                {
                                    mode2.Add(listline1[Random.Range(0,listline1.Count)]);
                                }
                                else if(tempdot == 2)
                                {
                                    mode2.Add(listline2[Random.Range(0,listline2.Count)]);
                                }
                                else if(tempdot == 3)
                                {
                                    mode2.Add(listline3[Random.Range(0,listline3.Count)]);
                                }

                                if(tempdot2 == 0)
                                {
                                    mode2.Add(listline0[Random.Range(0,listline0.Count)]);
                                }
                                else if(tempdot2 == 1)
                                {
                                    mode2.Add(listline1[Random.Range(0,listline1.Count)]);
                                }
                                else if(tempdot2 == 2)
                                {
                                    mode2.Add(listline2[Random.Range(0,listline2.Count)]);
                                }
                                else if(tempdot2 == 3)
                                {
                                    mode2.Add(listline3[Random.Range(0,listline3.Count)]);
                                }
                                if(trans2 == 0)
                                {

                                    mode2.Add(listline4[Random.Range(0,listline4.Count)]);
                                    mode2.Add(listline4[Random.Range(0,listline4.Count)]);
                                }
                                else
                                {
                                    mode2.Add(listline5[Random.Range(0,listline5.Count)]);
                                }
                            }
                            resultequal19.Add(mode2);


                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            temprectile1.SetParent(AnswerBoxes[i],false);
                            
                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            tempelement1.color = linecolor;
                            tempelement1.picture = picanchorpoint;
                            tempelement1.position = Vector2.zero;
                            tempelement1.rotation = Vector3.zero;
                            tempelement1.rect = new Rect(0,0,1,1);
                            tempelement1.scale = Vector3.one;

                            temptp1.SetShow(tempelement1);



                            GameObject temptile2 = Instantiate(linepanelprefab);
                            RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();
                            temprectile2.SetParent(AnswerBoxes[i],false);
                            DrawLine tempdrawline = temptile2.GetComponent<DrawLine>();
                            tempdrawline.Draw(mode2,temprectile2);
                            temprectile2.localScale = new Vector3(0.85f,0.85f,0.85f);
                        }
                    }

                    #endregion
                    break;
                }
            // Mode 16: each cell draws a set of listline6 segments, stored as sorted index lists.
            // foldscaleposition1[0] picks both the set sizes and the operation. 0 takes ListUnion
            // of sets of 1-4, 1 takes ListIntersection of sets of 3-6, and 2 or 3 take
            // ListComplement of sets of 3-4.
            case 16:
                {
                    difficulty = 3;
                    InitLineList();
                    Color32 linecolor = new Color32(234,150,140,255);
                    resultequal.Clear();
                    List<List<int>> resultequal20 = new List<List<int>>();
                    int randnumber = 0;
                    int randnumber2 = 0;
                    int randnumber3 = 0;
                    int randnumber4 = 0;

                    // All four random cells use the same size range, and later cells combine them
                    // with the operation chosen by the same value.
                    if(foldscaleposition1[0] == 0)
                    {
                        randnumber = Random.Range(1,5);
                        randnumber2 = Random.Range(1,5);
                        randnumber3 = Random.Range(1,5);
                        randnumber4 = Random.Range(1,5);
                    }
                    else if(foldscaleposition1[0] == 1)
                    {
                        randnumber = Random.Range(3,7);
                        randnumber2 = Random.Range(3,7);
                        randnumber3 = Random.Range(3,7);
                        randnumber4 = Random.Range(3,7);
                    }
                    else 
                    {
                        randnumber = Random.Range(3,5);
                        randnumber2 = Random.Range(3,5);
                        randnumber3 = Random.Range(3,5);
                        randnumber4 = Random.Range(3,5);
                    }

                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        List<int> resultequal20list = new List<int>();
                        // Cells 0, 1, 3 and 4 are random sets. The third column combines the two
                        // cells to its left. The bottom row combines the two cells above it: cell
                        // 6 from cells 3 and 0, cell 7 from cells 1 and 4. Cell 8 combines cells 2
                        // and 5.
                        if(i == 0)
                        {
                            resultequal20list = Global.CreatRandomList(listline6.Count,randnumber);
                        }
                        else if(i == 1)
                        {
                            resultequal20list = Global.CreatRandomList(listline6.Count,randnumber2);

                        }
                        else if(i == 3)
                        {
                            resultequal20list = Global.CreatRandomList(listline6.Count,randnumber3);

                        }
                        else if(i == 4)
                        {
                            resultequal20list = Global.CreatRandomList(listline6.Count,randnumber4);

                        }
                        else if(i == 2)
                        {
                            if(foldscaleposition1[0] == 0)
                            {
                                resultequal20list = ListUnion(resultequal20[0],resultequal20[1]);
                            }
                            else if(foldscaleposition1[0] == 1)
                            {
                                resultequal20list = ListIntersection(resultequal20[0],resultequal20[1]);
                            }
                            else
                            {
                                resultequal20list = ListComplement(resultequal20[0],resultequal20[1]);
                            }
                        }
                        
                        else if(i == 5)
                        {
                            if(foldscaleposition1[0] == 0)
                            {
                                resultequal20list = ListUnion(resultequal20[3],resultequal20[4]);
                            }
                            else if(foldscaleposition1[0] == 1)
                            {
                                resultequal20list = ListIntersection(resultequal20[3],resultequal20[4]);
                            }
                            else
                            {
                                resultequal20list = ListComplement(resultequal20[3],resultequal20[4]);
                            }
                        }
                        
                        else if(i == 6)
                        {
                            if(foldscaleposition1[0] == 0)
                            {
                                resultequal20list = ListUnion(resultequal20[3],resultequal20[0]);
                            }
                            else if(foldscaleposition1[0] == 1)
                            {
                                resultequal20list = ListIntersection(resultequal20[3],resultequal20[0]);
                            }
                            else
                            {
                                resultequal20list = ListComplement(resultequal20[3],resultequal20[0]);
                            }
                            
                        }
                        else if(i == 7)
                        {
                            if(foldscaleposition1[0] == 0)
                            {
                                resultequal20list = ListUnion(resultequal20[1],resultequal20[4]);
                            }
                            else if(foldscaleposition1[0] == 1)
                            {
                                resultequal20list = ListIntersection(resultequal20[1],resultequal20[4]);
                            }
                            else
                            {
                                resultequal20list = ListComplement(resultequal20[1],resultequal20[4]);
                            }
                        }
                        else if(i == 8)
                        {
                            if(foldscaleposition1[0] == 0)
                            {
                                resultequal20list = ListUnion(resultequal20[2],resultequal20[5]);
                            }
                            else if(foldscaleposition1[0] == 1)
                            {
                                resultequal20list = ListIntersection(resultequal20[2],resultequal20[5]);
                            }
                            else
                            {
                                resultequal20list = ListComplement(resultequal20[2],resultequal20[5]);
                            }
                        }
                        // Each list is sorted and added in cell order, so resultequal20[k] is cell
                        // k's set when later cells need it. Keys built from it do not depend on
                        // draw order.
                        resultequal20list.Sort();

                        resultequal20.Add(resultequal20list);
                        GameObject temptile1 = Instantiate(panelprefab);
                        RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                        if (i == 8)
                        {
                            temprectile1.SetParent(AnswerBoxes[answernumber], false);
                            // The solution key is recorded when cell 8 is placed in the answer
                            // slot.
                            resultequal.Add(Global.ArrayToString(resultequal20list));
                        }
                        else
                        {
                            temprectile1.SetParent(NineBoxes[i], false);
                        }
                        
                        PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                        Element tempelement1 = new Element();
                        tempelement1.color = linecolor;
                        tempelement1.picture = picanchorpoint;
                        tempelement1.position = Vector2.zero;
                        tempelement1.rotation = Vector3.zero;
                        tempelement1.rect = new Rect(0,0,1,1);
                        tempelement1.scale = Vector3.one;

                        temptp1.SetShow(tempelement1);


                        GameObject temptile2 = Instantiate(linepanelprefab);
                        RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();
                        if (i == 8)
                        {
                            temprectile2.SetParent(AnswerBoxes[answernumber], false);
                            resultequal.Add(Global.ArrayToString(resultequal20list));
                        }
                        else
                        {
                            temprectile2.SetParent(NineBoxes[i], false);
                        }
                        temprectile2.localScale = new Vector3(0.85f,0.85f,0.85f);

                        // The index list is turned into the Segment objects that DrawLine renders.
                        List<Segment> seg20 = new List<Segment>();
                        for (int j = 0; j < resultequal20list.Count; ++j)
                        {
                            seg20.Add(listline6[resultequal20list[j]]);
                        }
                        DrawLine tempdrawline = temptile2.GetComponent<DrawLine>();
                        tempdrawline.Draw(seg20,temprectile2);

                    }

                    #region 备选项生成
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {

                            // Distractors draw 1-7 indices below 20, so listline6 must hold at
                            // least 20 segments. Each set is sorted before keying, like the grid's
                            // sets.
                            List<int> rand = Global.CreatRandomList(20,Random.Range(1,8));
                            rand.Sort();
                            while (resultequal.Contains(Global.ArrayToString(rand)))
                            {
                                rand.Clear();
                                rand = Global.CreatRandomList(20,Random.Range(1,8));
                                rand.Sort();
                            }
                            resultequal.Add(Global.ArrayToString(rand));


                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            temprectile1.SetParent(AnswerBoxes[i],false);
                            
                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            tempelement1.color = linecolor;
                            tempelement1.picture = picanchorpoint;
                            tempelement1.position = Vector2.zero;
                            tempelement1.rotation = Vector3.zero;
                            tempelement1.rect = new Rect(0,0,1,1);
                            tempelement1.scale = Vector3.one;

                            temptp1.SetShow(tempelement1);



                            GameObject temptile2 = Instantiate(linepanelprefab);
                            RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();
                            temprectile2.SetParent(AnswerBoxes[i],false);
                            List<Segment> seg20 = new List<Segment>();
                            for (int j = 0; j < rand.Count; ++j)
                            {
                                seg20.Add(listline6[rand[j]]);
                            }
                            DrawLine tempdrawline = temptile2.GetComponent<DrawLine>();
                            tempdrawline.Draw(seg20,temprectile2);
                            temprectile2.localScale = new Vector3(0.85f,0.85f,0.85f);
                        }
                    }

                    #endregion
                    break;
                }
            // Mode 17: a 2x2 grid of one picture, where each tile value is 0 (fully transparent),
            // 1 or 2 (the two colors). Cells 0, 1, 3 and 4 set three random tiles to 1 or 2 and
            // one tile to 0. The other cells come from ListCalculatePoint: rows for cells 2 and 5,
            // columns for 6 and 7, and cell 8 from cells 6 and 7.
            case 17:
                {
                    difficulty = 3;
                    List<List<int>> resultequal21 = new List<List<int>>();
                    Color32 tilecolor2 = colorstore[colorposition[0]];
                    Color32 tilecolor3 = colorstore[colorposition[1]];
                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        if(i == 0 || i == 1 || i == 3 || i == 4)
                        {
                            // rand names three of the four tile positions. Those get 1 or 2 from
                            // Random.Range(1,3), and the remaining tile gets 0.
                            List<int> rand = Global.CreatRandomList(4,3);
                            List<int> mode1 = new List<int>();
                            for (int j = 0; j < 4; ++j)
                            {
                                if(rand.Contains(j))
                                {
                                    mode1.Add(Random.Range(1,3));
                                }
                                else
                                {
                                    mode1.Add(0);
                                }
                            }
                            resultequal21.Add(mode1);


                        }
                        else if(i == 2)
                        {
                            resultequal21.Add(ListCalculatePoint(resultequal21[0],resultequal21[1]));
                        }
                        else if(i == 5)
                        {
                            resultequal21.Add(ListCalculatePoint(resultequal21[3],resultequal21[4]));
                        }
                        else if(i == 6)
                        {
                            resultequal21.Add(ListCalculatePoint(resultequal21[0],resultequal21[3]));
                        }
                        else if(i == 7)
                        {
                            resultequal21.Add(ListCalculatePoint(resultequal21[1],resultequal21[4]));
                        }
                        else if(i == 8)
                        {
                            resultequal21.Add(ListCalculatePoint(resultequal21[6],resultequal21[7]));
                            resultequal.Add(Global.ArrayToString(resultequal21[8]));
                        }

                        for(int j = 0;j<4;++j)
                        {
                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            if (i == 8)
                            {
                                temprectile1.SetParent(AnswerBoxes[answernumber], false);

                            }
                            else
                            {
                                temprectile1.SetParent(NineBoxes[i], false);
                            }

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            // Value 1 takes the first color, 2 the second, and anything else the
                            // transparent color, so a tile of value 0 is invisible.
                            if (resultequal21[i][j] == 1)
                            {
                                tempelement1.color = tilecolor2;
                            }
                            else if(resultequal21[i][j] == 2)
                            {
                                tempelement1.color = tilecolor3;
                            }
                            else
                            {
                                tempelement1.color = new Color32(255,255,255,0);
                            }
                            tempelement1.picture = picelements[picposition[0]];
                            tempelement1.position = Vector2.zero;
                            tempelement1.rotation = Vector3.zero;

                            tempelement1.rect = GetLocate_4(j);

                            tempelement1.scale = Vector3.one;

                            temptp1.SetShow(tempelement1);
                        }

                    }
                    
                    #region 备选项生成
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            // Distractors are four random tile values 0-2, giving 81 patterns,
                            // redrawn while the pattern is already used.
                            List<int> rand = new List<int>();
                            for(int j = 0;j<4;++j)
                            {
                                rand.Add(Random.Range(0,3));
                            }
                            while (resultequal.Contains(Global.ArrayToString(rand)))
                            {
                                rand.Clear();
                                for(int j = 0;j<4;++j)
                                {
                                    rand.Add(Random.Range(0,3));
                                }

                            }
                            resultequal.Add(Global.ArrayToString(rand));
                            for(int j = 0;j<4;++j)
                            {
                                GameObject temptile1 = Instantiate(panelprefab);
                                RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();

                                temprectile1.SetParent(AnswerBoxes[i], false);

                                PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                                Element tempelement1 = new Element();
                                if (rand[j] == 1)
                                {
                                    tempelement1.color = tilecolor2;
                                }
                                else if(rand[j] == 2)
                                {
                                    tempelement1.color = tilecolor3;
                                }
                                else
                                {
                                    tempelement1.color = new Color32(255,255,255,0);
                                }
                                tempelement1.picture = picelements[picposition[0]];
                                tempelement1.position = Vector2.zero;
                                tempelement1.rotation = Vector3.zero;

                                tempelement1.rect = GetLocate_4(j);

                                tempelement1.scale = Vector3.one;
                                temptp1.SetShow(tempelement1);

                            }

                        }
                    }

                    #endregion
                    break;
                }
            // Mode 18: four pictures placed at four 2x2 positions. temppointt, one entry of
            // changerule, maps position k to temppointt[k]. Positions use the identity, the map
            // applied once (temppointt31) and the map applied twice (temppointt32[k] = p[p[k]]).
            // Example: p = [1,2,3,0] gives [1,2,3,0] and [2,3,0,1].
            case 18:
                {
                    difficulty = 2;
                    // ChangeRule fills changerule, which is read just below.
                    ChangeRule();
                    List<int> temppointt = changerule[Random.Range(0, changerule.Count)];
                    List<int> temppointt2 = new List<int>();

                    for(int i = 0;i<4;++i)
                    {
                        temppointt2.Add(i);
                    }

                    List<int> temppointt31 = new List<int>();
                    for(int i = 0;i<4;++i)
                    {
                        temppointt31.Add(temppointt2[temppointt[i]]);
                    }

                    List<int> temppointt32 = new List<int>();
                    for(int i = 0;i<4;++i)
                    {
                        temppointt32.Add(temppointt31[temppointt[i]]);
                    }
                    Color32 elementcolor = colorstore[colorposition[0]];
                    resultequal.Clear();
                    resultequal.Add(Global.ArrayToString(temppointt32));
                    // Two further picture orders, so each row or column can show its own four
                    // pictures.
                    List<int> temppic = Global.CreatRandomList(picelements.Length,picelements.Length);
                    List<int> temppic2 = Global.CreatRandomList(picelements.Length,picelements.Length);
                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        for(int j = 0;j<4;++j)
                        {
                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            if (i == 8)
                            {
                                temprectile1.SetParent(AnswerBoxes[answernumber], false);
                            }
                            else
                            {
                                temprectile1.SetParent(NineBoxes[i], false);
                            }

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            tempelement1.color = elementcolor;
                            // With trans2 0, the row picks the picture set and the column how
                            // often the map has been applied. trans2 1 swaps these roles. In both
                            // cases cell 8 shows set temppic2 at positions temppointt32, which is
                            // why temppointt32 is the key.
                            if(i < 3)
                            {
                                tempelement1.picture = picelements[picposition[j]];
                            }
                            else if(i < 6)
                            {
                                tempelement1.picture = picelements[temppic[j]];
                            }
                            else 
                            {
                                tempelement1.picture = picelements[temppic2[j]];
                            }

                            if(trans2 == 0)
                            {
                                if(i < 3)
                                {
                                tempelement1.picture = picelements[picposition[j]];
                                }
                                else if(i < 6)
                                {
                                    tempelement1.picture = picelements[temppic[j]];
                                }
                                else 
                                {
                                    tempelement1.picture = picelements[temppic2[j]];
                                }

                                if(i%3 == 0)
                                {
                                    tempelement1.rect = GetLocate_4(temppointt2[j]);
                                }
                                else if(i%3 == 1)
                                {
                                    tempelement1.rect = GetLocate_4(temppointt31[j]);
                                }
                                else
                                {
                                    tempelement1.rect = GetLocate_4(temppointt32[j]);
                                }
                            }
                            else
                            {
                                // In this variant the picture set follows the column and the
                                // position map follows the row.
                                if(i % 3 == 0)
                                {
                                    tempelement1.picture = picelements[picposition[j]];
                                }
                                else if(i % 3 == 1)
                                {
                                    tempelement1.picture = picelements[temppic[j]];
                                }
                                else 
                                {
                                    tempelement1.picture = picelements[temppic2[j]];
                                }

                                if(i < 3)
                                {
                                    tempelement1.rect = GetLocate_4(temppointt2[j]);
                                }
                                else if(i < 6)
                                {
                                    tempelement1.rect = GetLocate_4(temppointt31[j]);
                                }
                                else 
                                {
                                    tempelement1.rect = GetLocate_4(temppointt32[j]);
                                }


                            }


                            tempelement1.position = Vector2.zero;
                            tempelement1.rotation = Vector3.zero;
                            tempelement1.scale = Vector3.one;

                            temptp1.SetShow(tempelement1);
                        }

                    }

                    #region 备选项生成
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            // Distractors keep cell 8's pictures and change only where they sit,
                            // using a random order of the four positions. The order is redrawn
                            // until it differs from the solution's and from earlier ones. At most
                            // 24 orders exist.
                            List<int> randomorder = Global.CreatRandomList(4,4);

                            while (resultequal.Contains(Global.ArrayToString(randomorder)))
                            {
                                randomorder.Clear();

                                randomorder = Global.CreatRandomList(4,4);

                            }
                            resultequal.Add(Global.ArrayToString(randomorder));
                            for(int j = 0;j<4;++j)
                            {
                                GameObject temptile1 = Instantiate(panelprefab);
                                RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                                temprectile1.SetParent(AnswerBoxes[i], false);

                                PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                                Element tempelement1 = new Element();
                                tempelement1.color = elementcolor;
                                tempelement1.picture = picelements[temppic2[j]];
                                tempelement1.position = Vector2.zero;
                                tempelement1.rotation = Vector3.zero;

                                tempelement1.rect = GetLocate_4(randomorder[j]);

                                tempelement1.scale = Vector3.one;
                                temptp1.SetShow(tempelement1);

                            }

                        }
                    }

                    #endregion
                    break;
                }
            // Mode 19: the same position maps as mode 18, but with pictures from piclines. trans2
            // 0 takes pictures by row and positions by column, and trans2 1 does the reverse.
            case 19:
                {
                    difficulty = 3;
                    ChangeRule();
                    List<int> temppointt = changerule[Random.Range(0, changerule.Count)];
                    List<int> temppointt2 = new List<int>();

                    for(int i = 0;i<4;++i)
                    {
                        temppointt2.Add(i);
                    }

                    List<int> temppointt31 = new List<int>();
                    for(int i = 0;i<4;++i)
                    {
                        temppointt31.Add(temppointt2[temppointt[i]]);
                    }

                    List<int> temppointt32 = new List<int>();
                    for(int i = 0;i<4;++i)
                    {
                        temppointt32.Add(temppointt31[temppointt[i]]);
                    }
                    Color32 elementcolor = colorstore[colorposition[0]];
                    resultequal.Clear();
                    resultequal.Add(Global.ArrayToString(temppointt32));
                    // Three orders of piclines, one per row or column. Cell 8 always ends with
                    // temppic3 at positions temppointt32.
                    List<int> temppic = Global.CreatRandomList(piclines.Length,piclines.Length);
                    List<int> temppic2 = Global.CreatRandomList(piclines.Length,piclines.Length);
                    List<int> temppic3 = Global.CreatRandomList(piclines.Length,piclines.Length);
                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        for(int j = 0;j<4;++j)
                        {
                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                            if (i == 8)
                            {
                                temprectile1.SetParent(AnswerBoxes[answernumber], false);
                            }
                            else
                            {
                                temprectile1.SetParent(NineBoxes[i], false);
                            }

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            tempelement1.color = elementcolor;
                            if(trans2 == 0)
                            {
                                if(i < 3)
                                {
                                    tempelement1.picture = piclines[temppic[j]];
                                }
                                else if(i < 6)
                                {
                                    tempelement1.picture = piclines[temppic2[j]];
                                }
                                else 
                                {
                                    tempelement1.picture = piclines[temppic3[j]];
                                }

                                if(i%3 == 0)
                                {
                                    tempelement1.rect = GetLocate_4(temppointt2[j]);
                                }
                                else if(i%3 == 1)
                                {
                                    tempelement1.rect = GetLocate_4(temppointt31[j]);
                                }
                                else
                                {
                                    tempelement1.rect = GetLocate_4(temppointt32[j]);
                                }
                            }
                            else
                            {
                                // For the first column this variant reads picframeposition as the
                                // piclines order.
                                if(i % 3 == 0)
                                {
                                    tempelement1.picture = piclines[picframeposition[j]];
                                }
                                else if(i % 3 == 1)
                                {
                                    tempelement1.picture = piclines[temppic2[j]];
                                }
                                else 
                                {
                                    tempelement1.picture = piclines[temppic3[j]];
                                }

                                if(i < 3)
                                {
                                    tempelement1.rect = GetLocate_4(temppointt2[j]);
                                }
                                else if(i < 6)
                                {
                                    tempelement1.rect = GetLocate_4(temppointt31[j]);
                                }
                                else 
                                {
                                    tempelement1.rect = GetLocate_4(temppointt32[j]);
                                }


                            }

                            
                            tempelement1.position = Vector2.zero;
                            tempelement1.rotation = Vector3.zero;
                            tempelement1.scale = Vector3.one;

                            temptp1.SetShow(tempelement1);
                        }

                    }

                    #region 备选项生成
                    // Distractors keep the final picture set temppic3 and vary only the placement.
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            List<int> randomorder = Global.CreatRandomList(4,4);

                            while (resultequal.Contains(Global.ArrayToString(randomorder)))
                            {
                                randomorder.Clear();

                                randomorder = Global.CreatRandomList(4,4);

                            }
                            resultequal.Add(Global.ArrayToString(randomorder));
                            for(int j = 0;j<4;++j)
                            {
                                GameObject temptile1 = Instantiate(panelprefab);
                                RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                                temprectile1.SetParent(AnswerBoxes[i], false);

                                PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                                Element tempelement1 = new Element();
                                tempelement1.color = elementcolor;
                                tempelement1.picture = piclines[temppic3[j]];
                                tempelement1.position = Vector2.zero;
                                tempelement1.rotation = Vector3.zero;

                                tempelement1.rect = GetLocate_4(randomorder[j]);

                                tempelement1.scale = Vector3.one;
                                temptp1.SetShow(tempelement1);

                            }

                        }
                    }

                    #endregion
                    break;
                }
            // Mode 20: each cell is a table picture with 1-3 markers. Marker j uses picture j and
            // sits in one of the table's nine cells. Each marker has a walk rule (tempupset), a
            // step of 1 or 2 (tempupsetcount) and a start (modeoutcomeposition[j]). In cell i the
            // marker is placed by applying its rule to i*step + start.
            case 20:
                {
                    // Random.Range(1,4) gives 1, 2 or 3 markers, and difficulty is later set to
                    // that count.
                    int temprulecount = Random.Range(1,4);
                    int correctanswer = -1;
                    List<int> tempupset = new List<int>();
                    //准备特征类型
                    for (int i = 0; i < temprulecount; ++i)
                    {
                        tempupset.Add(Random.Range(0, 6));
                    }
                    List<int> tempupsetcount = new List<int>();
                    //准备变化
                    for (int i = 0; i < temprulecount; ++i)
                    {
                        tempupsetcount.Add(Random.Range(1, 3));
                    }
                    difficulty = tempupsetcount.Count;

                    correctresult = string.Empty;

                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        GameObject temptile1 = Instantiate(panelprefab);
                        RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                        if (i == 8)
                        {
                            temprectile1.SetParent(AnswerBoxes[answernumber], false);
                        }
                        else
                        {
                            temprectile1.SetParent(NineBoxes[i], false);
                        }

                        PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                        Element tempelement1 = new Element();
                        // The table background is drawn first, so the markers, added later in the
                        // same holder, draw over it.
                        tempelement1.color = new Color32(27,67,71,255);
                        tempelement1.picture = tablepic;
                        tempelement1.position = Vector2.zero;
                        tempelement1.rotation = Vector3.zero;
                        tempelement1.rect = new Rect(0,0,1,1);
                        tempelement1.scale = Vector3.one;

                        temptp1.SetShow(tempelement1);

                        for (int j = 0; j < temprulecount; ++j)
                        {
                            GameObject temptile2 = Instantiate(panelprefab);
                            RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();
                            if (i == 8)
                            {
                                temprectile2.SetParent(AnswerBoxes[answernumber], false);
                            }
                            else
                            {
                                temprectile2.SetParent(NineBoxes[i], false);
                            }

                            PanelPB temptp2 = temptile2.GetComponent<PanelPB>();
                            Element tempelement2 = new Element();
                            tempelement2.color = new Color32(249,236,4,255);
                            tempelement2.picture = picelements[picposition[j]];
                            tempelement2.position = Vector2.zero;
                            tempelement2.rotation = Vector3.zero;
                            
                            int upsetrole = tempupset[j];
                            int upsetnum = i * tempupsetcount[j] + modeoutcomeposition[j];
                            // Rule 0 walks the nine cells row by row, 1 walks them backwards, 2
                            // walks column by column (n%3*3+n/3) and 3 walks columns backwards.
                            // Rules 4 and 5 walk the clockwise table forward or backward over
                            // eight positions. Example: rule 2, step 2, start 5 at cell 8 gives
                            // 8*2+5 = 21, 21%9 = 3, and 3%3*3+3/3 = 1.
                            if(upsetrole == 0)
                            {
                                upsetnum %= 9;
                                correctanswer = upsetnum;
                            }
                            else if(upsetrole == 1)
                            {
                                upsetnum %= 9;
                                correctanswer = 8-upsetnum;
                            }
                            else if(upsetrole == 2)
                            {
                                upsetnum %= 9;
                                correctanswer = upsetnum%3*3+upsetnum/3;
                            }
                            else if(upsetrole == 3)
                            {
                                upsetnum %= 9;
                                correctanswer = 8-upsetnum%3*3-upsetnum/3;
                            }
                            else if(upsetrole == 4)
                            {
                                upsetnum %= 8;
                                correctanswer = clockwise[upsetnum%clockwise.Length];
                            }
                            else if(upsetrole == 5)
                            {
                                upsetnum %= 8;
                                // (8-n) runs the ring backwards. For n = 0 it is 8, and the modulo
                                // by clockwise.Length brings it back into range.
                                correctanswer = clockwise[(8-upsetnum)%clockwise.Length];

                            }


                            tempelement2.rect = GetLocate_9(correctanswer);
                            tempelement2.scale = Vector3.one;

                            temptp2.SetShow(tempelement2);

                            if(i == 8)
                            {
                                // The key lists the marker positions of cell 8 separated by ';'.
                                // The trailing separator is removed below.
                                correctresult += correctanswer+";";
                            }

                        }
                    }

                    resultequal.Clear();
                    correctresult = correctresult.Remove(correctresult.Length - 1);
                    resultequal.Add(correctresult);

                    #region 备选项生成
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();

                            temprectile1.SetParent(AnswerBoxes[i], false);

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            tempelement1.color = new Color32(27, 67, 71, 255);
                            tempelement1.picture = tablepic;
                            tempelement1.position = Vector2.zero;
                            tempelement1.rotation = Vector3.zero;
                            tempelement1.rect = new Rect(0, 0, 1, 1);
                            tempelement1.scale = Vector3.one;

                            temptp1.SetShow(tempelement1);

                            List<int> optioncells = new List<int>();

                            // Each distractor puts every marker in a random table cell 0-8,
                            // redrawn while the position list matches a used key.
                            for (int j = 0; j < temprulecount; ++j)
                            {
                                optioncells.Add(Random.Range(0,9));
                            }
                            string rand = Global.ArrayToString(optioncells);
                            while(resultequal.Contains(rand))
                            {
                                optioncells.Clear();
                                for (int j = 0; j < temprulecount; ++j)
                                {
                                    optioncells.Add(Random.Range(0,9));
                                }
                                rand = Global.ArrayToString(optioncells);
                            }
                            resultequal.Add(rand);

                            

                            for (int j = 0; j < temprulecount; ++j)
                            {
                                
                                GameObject temptile2 = Instantiate(panelprefab);
                                RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();

                                temprectile2.SetParent(AnswerBoxes[i], false);

                                PanelPB temptp2 = temptile2.GetComponent<PanelPB>();
                                Element tempelement2 = new Element();
                                tempelement2.color = new Color32(249, 236, 4, 255);
                                tempelement2.picture = picelements[picposition[j]];
                                tempelement2.position = Vector2.zero;
                                tempelement2.rotation = Vector3.zero;

                                tempelement2.rect = GetLocate_9(optioncells[j]);

                                tempelement2.scale = Vector3.one;
                                temptp2.SetShow(tempelement2);
                            }
                        }
                    }

                    #endregion


                    break;
                }
            // Mode 21: each cell shows a table holding nine symbols. tablecells keeps a symbol
            // index 0-2 for each table position, starting from modeoutcomeposition mod 3. After
            // each cell, every effect in modeorder is applied through ChangeEffect in order, so
            // cell i shows the start state after i rounds of the same transformation.
            case 21:
                {
                    difficulty = 4;
                    List<int> tablecells = new List<int>();
                    for(int i = 0;i<modeoutcomeposition.Count;++i)
                    {
                        tablecells.Add(modeoutcomeposition[i]%3);
                    }
                    List<int> temppp2 = Global.CreatRandomList(2,2);
                    // GetRandomModeOrder supplies the list of effect codes applied after every
                    // cell.
                    List<int> modeorder = GetRandomModeOrder();
                    for (int i = 0; i < NineBoxes.Length; i++)
                    {
                        GameObject temptile1 = Instantiate(panelprefab);
                        RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                        if (i == 8)
                        {
                            temprectile1.SetParent(AnswerBoxes[answernumber], false);
                        }
                        else
                        {
                            temprectile1.SetParent(NineBoxes[i], false);
                        }

                        PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                        Element tempelement1 = new Element();
                        tempelement1.color = new Color32(27,67,71,255);
                        tempelement1.picture = tablepic;
                        tempelement1.position = Vector2.zero;
                        tempelement1.rotation = Vector3.zero;
                        tempelement1.rect = new Rect(0,0,1,1);
                        tempelement1.scale = Vector3.one;

                        temptp1.SetShow(tempelement1);

                        for (int j = 0; j < 9; ++j)
                        {
                            GameObject temptile2 = Instantiate(panelprefab);
                            RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();
                            if (i == 8)
                            {
                                temprectile2.SetParent(AnswerBoxes[answernumber], false);
                            }
                            else
                            {
                                temprectile2.SetParent(NineBoxes[i], false);
                            }

                            PanelPB temptp2 = temptile2.GetComponent<PanelPB>();
                            Element tempelement2 = new Element();
                            tempelement2.color = new Color32(249,236,4,255);
                            // trans2 picks which of the two symbol sets draws the same indices.
                            if(trans2 == 0)
                            {
                                tempelement2.picture = picsintable[tablecells[j]];
                            }
                            else if(trans2 == 1){
                                tempelement2.picture = picsintable2[tablecells[j]];
                            }
                            
                            tempelement2.position = Vector2.zero;
                            tempelement2.rotation = Vector3.zero;

                            tempelement2.rect = GetLocate_9(j);

                            tempelement2.scale = Vector3.one;
                            temptp2.SetShow(tempelement2);

                        }

                        // Effects run after drawing, so each cell shows the state produced by the
                        // previous cell's round.
                        for(int j = 0;j<modeorder.Count;++j)
                        {
                            tablecells = ChangeEffect(tablecells,modeorder[j]);
                        }
                    }

                    string correctanswer = Global.ArrayToString(tablecells);
                    resultequal.Clear();
                    resultequal.Add(correctanswer);

                    #region 备选项生成
                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            GameObject temptile1 = Instantiate(panelprefab);
                            RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();

                            temprectile1.SetParent(AnswerBoxes[i], false);

                            PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                            Element tempelement1 = new Element();
                            tempelement1.color = new Color32(27, 67, 71, 255);
                            tempelement1.picture = tablepic;
                            tempelement1.position = Vector2.zero;
                            tempelement1.rotation = Vector3.zero;
                            tempelement1.rect = new Rect(0, 0, 1, 1);
                            tempelement1.scale = Vector3.one;

                            temptp1.SetShow(tempelement1);

                            // Distractor symbols come from nine values below 9 reduced mod 3,
                            // redrawn while the resulting string is already used.
                            List<int> optioncells = Global.CreatRandomList(9,9);
                            for (int j = 0; j < optioncells.Count; ++j)
                            {
                                optioncells[j] %= 3;
                            }
                            string rand = Global.ArrayToString(optioncells);
                            while(resultequal.Contains(rand))
                            {
                                optioncells = Global.CreatRandomList(9,9);
                                for (int j = 0; j < optioncells.Count; ++j)
                                {
                                    optioncells[j] %= 3;
                                }

                                rand = Global.ArrayToString(optioncells);
                            }
                            resultequal.Add(rand);

                            

                            for (int j = 0; j < 9; ++j)
                            {
                                
                                GameObject temptile2 = Instantiate(panelprefab);
                                RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();

                                temprectile2.SetParent(AnswerBoxes[i], false);

                                PanelPB temptp2 = temptile2.GetComponent<PanelPB>();
                                Element tempelement2 = new Element();
                                tempelement2.color = new Color32(249, 236, 4, 255);
                                if(trans2 == 0)
                                {
                                    tempelement2.picture = picsintable[optioncells[j]];
                                }
                                else if(trans2 == 1){
                                    tempelement2.picture = picsintable2[optioncells[j]];
                                }
                                tempelement2.position = Vector2.zero;
                                tempelement2.rotation = Vector3.zero;

                                tempelement2.rect = GetLocate_9(j);

                                tempelement2.scale = Vector3.one;
                                temptp2.SetShow(tempelement2);
                            }
                        }
                    }

                    #endregion


                    break;
                }
            // Mode 22: a four-box analogy of frames on a 4x4 grid. It first builds seven distinct
            // frame layouts, each an outer square plus 4-5 rectangles. Box 0 shows layout 0
            // through FoldRect and box 1 shows it unchanged. Box 2 shows layout 1 through
            // FoldRect, and the correct answer is layout 1 unchanged. Layouts 2-6 become the
            // distractors.
            case 22:
                {
                    difficulty = 2;
                    ChooseUIGroup("fourbox");
                    List<List<Segment>> seg = new List<List<Segment>>();
                    List<List<Segment>> seg2 = new List<List<Segment>>();
                    Color32 framecolor = new Color32(248,209,86,255);
                    List<List<Rect>> tempresult = new List<List<Rect>>();

                    int framecount = 0;
                    // Loops until seven layouts are collected. A layout whose outline matches an
                    // earlier one is skipped by continue before tempresult.Add, so seg2[k] and
                    // tempresult[k] always describe the same layout.
                    while (framecount < 7)
                    {
                        // usedcells marks the 16 grid cells already claimed, so runs that meet at
                        // a corner can be trimmed.
                        Dictionary<int,int> usedcells = new Dictionary<int, int>();
                        for (int i = 0; i < 16; ++i)
                        {
                            usedcells.Add(i,0);
                        }

                        // Random.Range(4,6) gives 4 or 5 rectangles. Sorting numberlist processes
                        // the kinds in ascending order, so the runs along the top and left edges
                        // claim their cells before the later runs check them.
                        int rectcount = Random.Range(4,6);
                        List<int> numberlist = Global.CreatRandomList(rectcount, rectcount);

                        numberlist.Sort();
                        int range = 4;

                        List<Rect> rectresult  = new List<Rect>();


                        #region 外框
                        // Outer frame: four segments around the unit square, scaled by 100 like
                        // every segment here.
                        seg.Clear();
                        List<Segment> templinestore = new List<Segment>();
                        Segment segment = new Segment();
                        segment.startpoint = new Vector2(0,0)*100;
                        segment.endpoint = new Vector2(0,1)*100;
                        templinestore.Add(segment);

                        Segment segment1 = new Segment();
                        segment1.startpoint = new Vector2(0,0)*100;
                        segment1.endpoint = new Vector2(1,0)*100;
                        templinestore.Add(segment1);

                        Segment segment2 = new Segment();
                        segment2.startpoint = new Vector2(1,0)*100;
                        segment2.endpoint = new Vector2(1,1)*100;
                        templinestore.Add(segment2);

                        Segment segment3 = new Segment();
                        segment3.startpoint = new Vector2(1,1)*100;
                        segment3.endpoint = new Vector2(0,1)*100;
                        templinestore.Add(segment3);

                        seg.Add(templinestore);
                        #endregion 

                        // Kind 0 is a run in cells 0-3 (j). Kind 1 is in cells 0, 4, 8, 12 (j*4),
                        // kind 2 in cells 12-15 (j+12), and kind 3 in cells 3, 7, 11, 15 (j*4+3).
                        // Kind 4 is in the inner cells 5, 6, 9, 10 (j/2*4+j%2+5). Each run spans
                        // two random positions from start to end, with 0 <= start <= end <= 3.
                        for (int i = 0; i < numberlist.Count; ++i)
                        {
                            if(numberlist[i] == 0)
                            {
                                List<int> templist = new List<int>();

                                templist.Add(Random.Range(0,range));
                                templist.Add(Random.Range(0,range));
                                templist.Sort();

                                int start = templist[0];
                                int end = templist[1];
                                for(int j = start;j<=end;++j)
                                {
                                    if(usedcells[j] == 1)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        usedcells[j] = 1;
                                    }
                                }

                                rectresult.Add(CombineRect(GetLocate_16(start),GetLocate_16(end)));

                            }
                            else if(numberlist[i] == 1)
                            {
                                List<int> templist = new List<int>();

                                templist.Add(Random.Range(0,range));
                                templist.Add(Random.Range(0,range));
                                templist.Sort();

                                int start = templist[0];
                                int end = templist[1];
                                // Kind 1 begins at cell 0, which kind 0 may already hold. Every
                                // claimed cell met in the run advances start by one, and end is
                                // raised to start if it fell behind.
                                for(int j = start;j<=end;++j)
                                {
                                    if(usedcells[j*4] == 1)
                                    {
                                        start ++;
                                    }
                                    else
                                    {
                                        usedcells[j*4] = 1;
                                    }
                                }
                                if(end < start)end = start;

                                rectresult.Add(CombineRect(GetLocate_16(start*4),GetLocate_16(end*4)));
                            }
                            else if(numberlist[i] == 2)
                            {
                                List<int> templist = new List<int>();

                                templist.Add(Random.Range(0,range));
                                templist.Add(Random.Range(0,range));
                                templist.Sort();

                                int start = templist[0];
                                int end = templist[1];
                                for(int j = start;j<=end;++j)
                                {
                                    // Kind 2 shares cell 12 with kind 1, so a claimed cell again
                                    // advances start.
                                    if(usedcells[j+4*3] == 1)
                                    {
                                        start ++;
                                    }
                                    else
                                    {
                                        usedcells[j+4*3] = 1;
                                    }
                                }
                                if(end < start)end = start;

                                rectresult.Add(CombineRect(GetLocate_16(start+4*3),GetLocate_16(end+4*3)));
                            }
                            else if(numberlist[i] == 3)
                            {
                                List<int> templist = new List<int>();

                                templist.Add(Random.Range(0,range));
                                templist.Add(Random.Range(0,range));
                                templist.Sort();

                                int start = templist[0];
                                int end = templist[1];
                                // Kind 3's end cells 3 and 15 can belong to kind 0 or kind 2. A
                                // claimed first cell advances start and keeps end at least 1. A
                                // claimed last cell pulls end back and keeps start at most 2.
                                // Example: run 0-3 with cells 3 and 15 taken becomes 1-2.
                                for(int j = start;j<=end;++j)
                                {
                                    if(usedcells[j*4+3] == 1)
                                    {
                                        if(j == 0)
                                        {
                                            start++;
                                            if(end == 0)end++;
                                        }
                                        else if(j == 3)
                                        {
                                            end--;
                                            if(start == 3)start--;
                                        }

                                    }
                                    else
                                    {
                                        usedcells[j*4+3] = 1;
                                    }
                                }
                                if(end < start)end = start;
                                rectresult.Add(CombineRect(GetLocate_16(start*4+3),GetLocate_16(end*4+3)));

                            }

                            else if(numberlist[i] == 4)
                            {
                                List<int> templist = new List<int>();

                                templist.Add(Random.Range(0,range));
                                templist.Add(Random.Range(0,range));
                                templist.Sort();

                                int start = templist[0];
                                int end = templist[1];
                                for(int j = start;j<=end;++j)
                                {
                                    // The inner block is not checked against other runs, since no
                                    // other kind reaches cells 5, 6, 9 or 10. j = 0-3 maps to 5,
                                    // 6, 9, 10 in that order, so run 1-2 combines cells 6 and 9.
                                    usedcells[j/2*4+j%2+5] = 1;
                                }
                                if(end < start)end = start;

                                rectresult.Add(CombineRect(GetLocate_16(start/2*4+start%2+5),GetLocate_16(end/2*4+end%2+5)));
                            }
                        }
                        // Each rectangle becomes four segments from (x, y) to (width, height)
                        // times 100. The code reads width and height as the far corner, the same
                        // convention as the Rect values written elsewhere in this method.
                        for(int i = 0;i<rectresult.Count;++i)
                        {
                            templinestore = new List<Segment>();
                            segment = new Segment();
                            segment.startpoint = new Vector2(rectresult[i].x,rectresult[i].y) * 100;
                            segment.endpoint = new Vector2(rectresult[i].x,rectresult[i].height) * 100;
                            templinestore.Add(segment);

                            segment1 = new Segment();
                            segment1.startpoint = new Vector2(rectresult[i].x,rectresult[i].y) * 100;
                            segment1.endpoint = new Vector2(rectresult[i].width,rectresult[i].y) * 100;
                            templinestore.Add(segment1);

                            segment2 = new Segment();
                            segment2.startpoint = new Vector2(rectresult[i].width,rectresult[i].y) * 100;
                            segment2.endpoint = new Vector2(rectresult[i].width,rectresult[i].height) * 100;
                            templinestore.Add(segment2);

                            segment3 = new Segment();
                            segment3.startpoint = new Vector2(rectresult[i].width,rectresult[i].height) * 100;
                            segment3.endpoint = new Vector2(rectresult[i].x,rectresult[i].height) * 100;
                            templinestore.Add(segment3);

                            seg.Add(templinestore);

                        }


                        // MyUtils.CalculateFrame reduces the layout's segment lists to one list,
                        // which IsFrameSame compares with the lists of the layouts already kept.
                        List<Segment> finalseg = MyUtils.CalculateFrame(seg);

                        // The first layout is always kept. Later ones are kept only if no stored
                        // outline matches.
                        if(seg2.Count>0)
                        {
                            bool sameframe = false;
                            for(int i = 0;i<seg2.Count;++i)
                            {
                                if(MyUtils.IsFrameSame(seg2[i],finalseg))
                                {
                                    sameframe = true;
                                    break;
                                }
                            }

                            if(!sameframe)
                            {
                                seg2.Add(finalseg);
                                framecount++;
                            }
                            else
                            {
                                continue;
                            }

                        }
                        else
                        {
                            seg2.Add(finalseg);

                            framecount++;
                        }
                        
                        tempresult.Add(rectresult);
                    }
                    


                    // Box 3 is the answer: its background frame goes to AnswerBoxes[answernumber],
                    // while boxes 0-2 use FourBoxes.
                    for (int i = 0; i < FourBoxes.Length; i++)
                    {
                        GameObject temptile1 = Instantiate(panelprefab);
                        RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();
                        if (i == 3)
                        {
                            temprectile1.SetParent(AnswerBoxes[answernumber], false);
                        }
                        else
                        {
                            temprectile1.SetParent(FourBoxes[i], false);
                        }

                        PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                        Element tempelement1 = new Element();
                        tempelement1.color = framecolor;
                        tempelement1.picture = Global.LoadSprite("Textures/bgframetile");
                        tempelement1.position = Vector2.zero;
                        tempelement1.rotation = Vector3.zero;
                        tempelement1.rect = new Rect(0,0,1,1);
                        tempelement1.scale = Vector3.one;

                        temptp1.SetShow(tempelement1);


                        // offsetMin (-2,-2) and offsetMax (2,2) make a RectTransform extend 2
                        // units past its anchors on every side. The code applies this to boxes 1
                        // and 3 and their rectangles, and to every option.
                        if(i == 1 || i == 3){
                            temprectile1.offsetMin = new Vector2(-2,-2);
                            temprectile1.offsetMax = new Vector2(2,2);

                        }


                        if(i == 0)
                        {
                            for(int j = 0;j<tempresult[0].Count;++j)
                            {
                                GameObject temptile2 = Instantiate(panelprefab);
                                RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();

                                temprectile2.SetParent(FourBoxes[i], false);

                                PanelPB temptp2 = temptile2.GetComponent<PanelPB>();
                                Element tempelement2 = new Element();
                                tempelement2.color = framecolor;
                                tempelement2.picture = Global.LoadSprite("Textures/bgframetile");

                                tempelement2.position = Vector2.zero;
                                tempelement2.rotation = Vector3.zero;

                                // Box 0 draws layout 0 through FoldRect, which also takes the
                                // rectangle's index j.
                                tempelement2.rect = FoldRect(tempresult[0][j],j);

                                tempelement2.scale = Vector3.one;
                                temptp2.SetShow(tempelement2);
                            }


                        }
                        else if(i == 1)
                        {
                            for(int j = 0;j<tempresult[0].Count;++j)
                            {
                                GameObject temptile2 = Instantiate(panelprefab);
                                RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();

                                temprectile2.SetParent(FourBoxes[i], false);

                                PanelPB temptp2 = temptile2.GetComponent<PanelPB>();
                                Element tempelement2 = new Element();
                                tempelement2.color = framecolor;
                                tempelement2.picture = Global.LoadSprite("Textures/bgframetile");

                                tempelement2.position = Vector2.zero;
                                tempelement2.rotation = Vector3.zero;

                                // Box 1 draws the same rectangles of layout 0 without FoldRect,
                                // which gives the pair the puzzle asks to repeat for layout 1.
                                tempelement2.rect = tempresult[0][j];

                                tempelement2.scale = Vector3.one;
                                temptp2.SetShow(tempelement2);

                                temprectile2.offsetMin = new Vector2(-2,-2);
                                temprectile2.offsetMax = new Vector2(2,2);
                            }

                        }
                        else if(i == 2)
                        {
                            for(int j = 0;j<tempresult[1].Count;++j)
                            {
                                GameObject temptile2 = Instantiate(panelprefab);
                                RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();

                                temprectile2.SetParent(FourBoxes[i], false);

                                PanelPB temptp2 = temptile2.GetComponent<PanelPB>();
                                Element tempelement2 = new Element();
                                tempelement2.color = framecolor;
                                tempelement2.picture = Global.LoadSprite("Textures/bgframetile");

                                tempelement2.position = Vector2.zero;
                                tempelement2.rotation = Vector3.zero;

                                tempelement2.rect = FoldRect(tempresult[1][j],j);

                                tempelement2.scale = Vector3.one;
                                temptp2.SetShow(tempelement2);
                            }

                        }
                        else if(i == 3)
                        {
                            for(int j = 0;j<tempresult[1].Count;++j)
                            {
                                GameObject temptile2 = Instantiate(panelprefab);
                                RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();

                                temprectile2.SetParent(AnswerBoxes[answernumber], false);

                                PanelPB temptp2 = temptile2.GetComponent<PanelPB>();
                                Element tempelement2 = new Element();
                                tempelement2.color = framecolor;
                                tempelement2.picture = Global.LoadSprite("Textures/bgframetile");

                                tempelement2.position = Vector2.zero;
                                tempelement2.rotation = Vector3.zero;

                                tempelement2.rect = tempresult[1][j];

                                tempelement2.scale = Vector3.one;
                                temptp2.SetShow(tempelement2);
                                temprectile2.offsetMin = new Vector2(-2,-2);
                                temprectile2.offsetMax = new Vector2(2,2);
                            }

                        }

                    }

                    for (int i = 0; i < AnswerBoxes.Length; i++)
                    {
                        if (i != answernumber)
                        {
                            GameObject temptile2 = Instantiate(panelprefab);
                            RectTransform temprectile2 = temptile2.GetComponent<RectTransform>();

                            temprectile2.SetParent(AnswerBoxes[i], false);

                            PanelPB temptp2 = temptile2.GetComponent<PanelPB>();
                            Element tempelement2 = new Element();
                            tempelement2.color = framecolor;
                            tempelement2.picture = Global.LoadSprite("Textures/bgframetile");

                            tempelement2.position = Vector2.zero;
                            tempelement2.rotation = Vector3.zero;

                            tempelement2.rect = new Rect(0,0,1,1);

                            tempelement2.scale = Vector3.one;
                            temptp2.SetShow(tempelement2);

                            temprectile2.offsetMin = new Vector2(-2,-2);
                            temprectile2.offsetMax = new Vector2(2,2);


                            // Options take layouts 2-6. Slots before answernumber read
                            // tempresult[i+2] and later slots read tempresult[i+1]. With
                            // answernumber 2, slots 0, 1, 3, 4 and 5 read layouts 2, 3, 4, 5 and
                            // 6.
                            int tempstart = 1;
                            if(i < answernumber)tempstart++;

                            for(int j = 0;j<tempresult[tempstart+i].Count;++j)
                            {
                                GameObject temptile1 = Instantiate(panelprefab);
                                RectTransform temprectile1 = temptile1.GetComponent<RectTransform>();

                                temprectile1.SetParent(AnswerBoxes[i], false);

                                PanelPB temptp1 = temptile1.GetComponent<PanelPB>();
                                Element tempelement1 = new Element();
                                tempelement1.color = framecolor;
                                tempelement1.picture = Global.LoadSprite("Textures/bgframetile");

                                tempelement1.position = Vector2.zero;
                                tempelement1.rotation = Vector3.zero;

                                tempelement1.rect = tempresult[tempstart+i][j];

                                tempelement1.scale = Vector3.one;
                                temptp1.SetShow(tempelement1);
                                temprectile1.offsetMin = new Vector2(-2,-2);
                                temprectile1.offsetMax = new Vector2(2,2);
                            }

                        }
                    }
                    break;
                }

            // Mode 23: a number sequence shown as text ending in "?", whose next term is the
            // answer. qtrans1 comes from Random.Range(0, 7), so it is 0-6.
            case 23:
                {
                    ChooseUIGroup("singlequestion");
                    List<int> questionposition = new List<int>();
                    int result = 0;

                    int qtrans1 = Random.Range(0, 7);

                    // qtrans1number, 2-9, is the step or ratio of the first rules.
                    int qtrans1number = Random.Range(2, 10);
                    int qtrans1number2 = Random.Range(0, 12);
                    List<List<int>> questionlist = new List<List<int>>();
                    List<int> optionlist = new List<int>();
                    // Arithmetic sequence: start 1-19 and five terms with step qtrans1number,
                    // which is negative when trans2 is 1. Example: start 5, step 3 gives 5, 8, 11,
                    // 14, 17 and the answer 20.
                    if (qtrans1 == 0)//等差序列
                    {
                        difficulty = 1;
                        if (trans2 == 1)
                        {
                            qtrans1number *= -1;
                        }
                        optionlist.Clear();

                        int qtrans1original = Random.Range(1, 20);
                        int qtrans1num1 = qtrans1original + qtrans1number;
                        int qtrans1num2 = qtrans1num1 + qtrans1number;
                        int qtrans1num3 = qtrans1num2 + qtrans1number;
                        int qtrans1num4 = qtrans1num3 + qtrans1number;

                        optionlist.Add(qtrans1original);
                        optionlist.Add(qtrans1num1);
                        optionlist.Add(qtrans1num2);
                        optionlist.Add(qtrans1num3);
                        optionlist.Add(qtrans1num4);
                        result = qtrans1num4 + qtrans1number;
                    }
                    else if (qtrans1 == 1)//二级等差序列
                    {
                        // The differences grow by the step with each term. Start 4, step 2 gives
                        // 4, 6, 10, 16, 24, and the answer 24 + 10 = 34.
                        difficulty = 2;
                        int qtrans1original = Random.Range(1, 19);
                        int qtrans1num1 = qtrans1original + qtrans1number * 1;
                        int qtrans1num2 = qtrans1num1 + qtrans1number * 2;
                        int qtrans1num3 = qtrans1num2 + qtrans1number * 3;
                        int qtrans1num4 = qtrans1num3 + qtrans1number * 4;

                        optionlist.Add(qtrans1original);
                        optionlist.Add(qtrans1num1);
                        optionlist.Add(qtrans1num2);
                        optionlist.Add(qtrans1num3);
                        optionlist.Add(qtrans1num4);
                        result = qtrans1num4 + qtrans1number * 5;
                    }
                    else if (qtrans1 == 2)//等比序列
                    {
                        // Geometric sequence: start 1-18, multiplied by a ratio of 2-9 per term.
                        // Start 3, ratio 2 gives 3, 6, 12, 24, 48 and the answer 96. The largest
                        // case, 18 * 9^5 = 1,062,882, still fits an int.
                        difficulty = 1;
                        int qtrans1beginnum = Random.Range(50, 100);
                        int qtrans1original = Random.Range(1, 19);
                        int qtrans1num1 = qtrans1original * qtrans1number;
                        int qtrans1num2 = qtrans1num1 * qtrans1number;
                        int qtrans1num3 = qtrans1num2 * qtrans1number;
                        int qtrans1num4 = qtrans1num3 * qtrans1number;
                        int qtrans1num5 = qtrans1num4 * qtrans1number;
                        optionlist.Add(qtrans1original);
                        optionlist.Add(qtrans1num1);
                        optionlist.Add(qtrans1num2);
                        optionlist.Add(qtrans1num3);
                        optionlist.Add(qtrans1num4);
                        result = qtrans1num5;
                    }
                    else if (qtrans1 == 3)//平方数序列
                    {
                        // Terms are m times 1, 4, 9, 16 and 25, and the answer is 36m. m = 2 gives
                        // 2, 8, 18, 32, 50 and the answer 72.
                        difficulty = 2;
                        int qtrans1main = Random.Range(1, 19);
                        int qtrans1num1 = qtrans1main * 4;
                        int qtrans1num2 = qtrans1main * 9;
                        int qtrans1num3 = qtrans1main * 16;
                        int qtrans1num4 = qtrans1main * 25;
                        int qtrans1num5 = qtrans1main * 36;
                        optionlist.Add(qtrans1main);
                        optionlist.Add(qtrans1num1);
                        optionlist.Add(qtrans1num2);
                        optionlist.Add(qtrans1num3);
                        optionlist.Add(qtrans1num4);
                        result = qtrans1num5;
                    }
                    else if (qtrans1 == 4)//递加序列
                    {
                        // Each term is the sum of the two before it, and the second start is
                        // larger than the first. Example: 2 and 5 give 2, 5, 7, 12, 19 and the
                        // answer 31.
                        difficulty = 1;
                        int qtrans1num1 = Random.Range(1, 19);
                        int qtrans1num2 = Random.Range(qtrans1num1 + 1, 20);
                        int qtrans1num3 = qtrans1num1 + qtrans1num2;
                        int qtrans1num4 = qtrans1num2 + qtrans1num3;
                        int qtrans1num5 = qtrans1num3 + qtrans1num4;
                        int qtrans1num6 = qtrans1num4 + qtrans1num5;
                        optionlist.Add(qtrans1num1);
                        optionlist.Add(qtrans1num2);
                        optionlist.Add(qtrans1num3);
                        optionlist.Add(qtrans1num4);
                        optionlist.Add(qtrans1num5);
                        result = qtrans1num6;
                    }
                    else if (qtrans1 == 5)//f(n)=2*f(n-2)-f(n-1)
                    {
                        // Example 3 and 7: 2*3-7 = -1, 2*7-(-1) = 15, 2*(-1)-15 = -17 and
                        // 2*15-(-17) = 47. The text reads 3,7,-1,15,-17,? with answer 47. Terms
                        // turn negative because the second start exceeds the first.
                        difficulty = 3;
                        int qtrans1num1 = Random.Range(1, 19);
                        int qtrans1num2 = Random.Range(qtrans1num1 + 1, 20);
                        int qtrans1num3 = 2 * qtrans1num1 - qtrans1num2;
                        int qtrans1num4 = 2 * qtrans1num2 - qtrans1num3;
                        int qtrans1num5 = 2 * qtrans1num3 - qtrans1num4;
                        int qtrans1num6 = 2 * qtrans1num4 - qtrans1num5;
                        optionlist.Add(qtrans1num1);
                        optionlist.Add(qtrans1num2);
                        optionlist.Add(qtrans1num3);
                        optionlist.Add(qtrans1num4);
                        optionlist.Add(qtrans1num5);
                        result = qtrans1num6;
                    }
                    else if (qtrans1 == 6)//交替乘二加一、乘二减一
                    {
                        // Example start 4 gives 4, 9, 17, 35, 69 and the answer 139.
                        difficulty = 2;
                        int qtrans1num1 = Random.Range(1, 19);
                        int qtrans1num2 = 2 * qtrans1num1 + 1;
                        int qtrans1num3 = 2 * qtrans1num2 - 1;
                        int qtrans1num4 = 2 * qtrans1num3 + 1;
                        int qtrans1num5 = 2 * qtrans1num4 - 1;
                        int qtrans1num6 = 2 * qtrans1num5 + 1;
                        optionlist.Add(qtrans1num1);
                        optionlist.Add(qtrans1num2);
                        optionlist.Add(qtrans1num3);
                        optionlist.Add(qtrans1num4);
                        optionlist.Add(qtrans1num5);
                        result = qtrans1num6;
                    }
                    else if (qtrans1 == 7)//个位乘以其余位得出下一个数字
                    {
                        difficulty = 3;
                        int qtrans1num1 = Random.Range(1, 10);
                        int qtrans1num2 = Random.Range(1, 10);
                        int qtrans1num3 = Random.Range(1, 10);
                        int qtrans1num11 = qtrans1num1 * 100 + qtrans1num2 * 10 + qtrans1num3;
                        int qtrans1num22 = qtrans1num11 % 10 * (qtrans1num11 / 10);
                        int qtrans1num33 = qtrans1num22 % 10 * (qtrans1num22 / 10);
                        int qtrans1num44 = qtrans1num33 % 10 * (qtrans1num33 / 10);
                        int qtrans1num55 = qtrans1num44 % 10 * (qtrans1num44 / 10);
                        int qtrans1num66 = qtrans1num55 % 10 * (qtrans1num55 / 10);

                        optionlist.Add(qtrans1num11);
                        optionlist.Add(qtrans1num22);
                        optionlist.Add(qtrans1num33);
                        optionlist.Add(qtrans1num44);
                        optionlist.Add(qtrans1num55);
                        result = qtrans1num66;
                    }
                    else if (qtrans1 == 8)//各个数位的各个位相加相乘取个位得出下一个数字
                    {
                        difficulty = 3;
                        int qtrans1num1 = Random.Range(1, 10);
                        int qtrans1num2 = Random.Range(1, 10);
                        int qtrans1num3 = Random.Range(1, 10);
                        int qtrans1num4 = Random.Range(1, 10);
                        int qtrans1num11 = qtrans1num1 * 1000 + qtrans1num2 * 100 + qtrans1num3 * 10 + qtrans1num4;
                        int qtrans1num22 = AdjacentDigitSums(qtrans1num11);
                        int qtrans1num33 = AdjacentDigitSums(qtrans1num22);
                        int qtrans1num44 = AdjacentDigitSums(qtrans1num33);
                        int qtrans1num55 = AdjacentDigitSums(qtrans1num44);
                        int qtrans1num66 = AdjacentDigitSums(qtrans1num55);

                        optionlist.Add(qtrans1num11);
                        optionlist.Add(qtrans1num22);
                        optionlist.Add(qtrans1num33);
                        optionlist.Add(qtrans1num44);
                        optionlist.Add(qtrans1num55);
                        result = qtrans1num66;
                    }
                    else if (qtrans1 == 9)//等差变化序列
                    {
                        difficulty = 2;
                        int qtrans1num1 = Random.Range(2, 5);
                        int qtrans1num2 = Random.Range(1, 10);
                        int qtrans1num3 = Random.Range(1, 10);
                        int qtrans1num4 = qtrans1num3 * qtrans1num1 - qtrans1num2;
                        int qtrans1num5 = qtrans1num4 * qtrans1num1 - qtrans1num2;
                        int qtrans1num6 = qtrans1num5 * qtrans1num1 - qtrans1num2;
                        int qtrans1num7 = qtrans1num6 * qtrans1num1 - qtrans1num2;
                        int qtrans1num8 = qtrans1num7 * qtrans1num1 - qtrans1num2;
                        optionlist.Add(qtrans1num3);
                        optionlist.Add(qtrans1num4);
                        optionlist.Add(qtrans1num5);
                        optionlist.Add(qtrans1num6);
                        optionlist.Add(qtrans1num7);
                        result = qtrans1num8;
                    }
                    else if (qtrans1 == 10)//交错等差序列
                    {
                        difficulty = 2;
                        int qtrans1num1 = Random.Range(2, 5);
                        int qtrans1num2 = Random.Range(1, 10);
                        int qtrans1num3 = Random.Range(1, 10);
                        int qtrans1num4 = Random.Range(1, 10);
                        int qtrans1num5 = qtrans1num3 + qtrans1num1;
                        int qtrans1num6 = qtrans1num4 + qtrans1num2;
                        int qtrans1num7 = qtrans1num5 + qtrans1num1;
                        int qtrans1num8 = qtrans1num6 + qtrans1num2;
                        int qtrans1num9 = qtrans1num7 + qtrans1num1;
                        int qtrans1num10 = qtrans1num8 + qtrans1num2;
                        optionlist.Add(qtrans1num3);
                        optionlist.Add(qtrans1num4);
                        optionlist.Add(qtrans1num5);
                        optionlist.Add(qtrans1num6);
                        optionlist.Add(qtrans1num7);
                        optionlist.Add(qtrans1num8);
                        optionlist.Add(qtrans1num9);
                        result = qtrans1num10;
                    }
                    else if (qtrans1 == 11)//交错等比序列
                    {
                        difficulty = 2;
                        int qtrans1num1 = Random.Range(2, 5);
                        int qtrans1num2 = Random.Range(1, 10);
                        int qtrans1num3 = Random.Range(1, 10);
                        int qtrans1num4 = Random.Range(1, 10);
                        int qtrans1num5 = qtrans1num3 * qtrans1num1;
                        int qtrans1num6 = qtrans1num4 * qtrans1num2;
                        int qtrans1num7 = qtrans1num5 * qtrans1num1;
                        int qtrans1num8 = qtrans1num6 * qtrans1num2;
                        int qtrans1num9 = qtrans1num7 * qtrans1num1;
                        int qtrans1num10 = qtrans1num8 * qtrans1num2;
                        optionlist.Add(qtrans1num3);
                        optionlist.Add(qtrans1num4);
                        optionlist.Add(qtrans1num5);
                        optionlist.Add(qtrans1num6);
                        optionlist.Add(qtrans1num7);
                        optionlist.Add(qtrans1num8);
                        optionlist.Add(qtrans1num9);
                        result = qtrans1num10;
                    }
                    else if (qtrans1 == 12)//某整数各位相加得出下一个数
                    {
                        difficulty = 3;
                        int qtrans1original = Random.Range(10, 100);
                        int qtrans1sum = DigitSquareSum(qtrans1original);
                        int qtrans1num2 = DigitSquareSum(qtrans1sum);
                        int qtrans1num3 = DigitSquareSum(qtrans1num2);
                        int qtrans1num4 = DigitSquareSum(qtrans1num3);
                        int qtrans1num5 = DigitSquareSum(qtrans1num4);
                        int qtrans1num6 = DigitSquareSum(qtrans1num5);
                        int qtrans1num7 = DigitSquareSum(qtrans1num6);

                        optionlist.Add(qtrans1original);
                        optionlist.Add(qtrans1sum);
                        optionlist.Add(qtrans1num2);
                        optionlist.Add(qtrans1num3);
                        optionlist.Add(qtrans1num4);
                        optionlist.Add(qtrans1num5);
                        optionlist.Add(qtrans1num6);
                        result = qtrans1num7;
                    }
                    else if (qtrans1 == 13)//大小数序列
                    {
                        difficulty = 1;

                        int qtrans1num11 = Random.Range(10, 100);
                        int qtrans1num2 = Random.Range(1, qtrans1num11);
                        int qtrans1num3 = qtrans1num11 - qtrans1num2;
                        int qtrans1num22 = Random.Range(10, 100);
                        int qtrans1num33 = Random.Range(1, qtrans1num22);
                        int qtrans1num44 = qtrans1num22 - qtrans1num33;


                        int qtrans1num111 = Random.Range(10, 100);
                        int qtrans1num222 = Random.Range(1, qtrans1num111);
                        int qtrans1num333 = qtrans1num111 - qtrans1num222;
                        optionlist.Add(qtrans1num11);
                        optionlist.Add(qtrans1num2);
                        optionlist.Add(qtrans1num3);
                        optionlist.Add(qtrans1num22);
                        optionlist.Add(qtrans1num33);
                        optionlist.Add(qtrans1num44);
                        optionlist.Add(qtrans1num111);
                        optionlist.Add(qtrans1num222);
                        result = qtrans1num333;
                    }
                    else if (qtrans1 == 14)//倍数序列
                    {
                        difficulty = 2;
                        int qtrans1original = Random.Range(2, 40);
                        int qtrans1num1 = qtrans1original * 4;
                        int qtrans1num2 = qtrans1original * 2;
                        int qtrans1num4 = qtrans1original * 2;
                        int qtrans1num5 = qtrans1original * 3;
                        int qtrans1num6 = qtrans1original * 4;
                        int qtrans1num7 = qtrans1original * 5;
                        int qtrans1num8 = qtrans1original * 6;
                        optionlist.Add(qtrans1num1);
                        optionlist.Add(qtrans1num2);
                        optionlist.Add(qtrans1num4);
                        optionlist.Add(qtrans1num5);
                        optionlist.Add(qtrans1num6);
                        optionlist.Add(qtrans1num7);
                        result = qtrans1num8;
                    }

                    else if (qtrans1 == 15)//数组数
                    {
                        difficulty = 1;

                        int qtrans1num1 = Random.Range(1, 20);
                        int qtrans1num2 = Random.Range(1, 50);
                        int qtrans1num3 = qtrans1num2 + qtrans1num1;

                        int qtrans1num4 = Random.Range(1, 50);
                        int qtrans1num5 = qtrans1num4 + qtrans1num1;

                        int qtrans1num6 = Random.Range(1, 50);
                        int qtrans1num7 = qtrans1num6 + qtrans1num1;

                        int qtrans1num8 = Random.Range(1, 50);
                        int qtrans1num9 = qtrans1num8 + qtrans1num1;

                        optionlist.Add(qtrans1num3);
                        optionlist.Add(qtrans1num2);
                        optionlist.Add(qtrans1num5);
                        optionlist.Add(qtrans1num4);
                        optionlist.Add(qtrans1num7);
                        optionlist.Add(qtrans1num6);
                        optionlist.Add(qtrans1num9);
                        result = qtrans1num8;
                    }
                    else if (qtrans1 == 16)//某整数各位相加乘以同样各位相加得出下一个数
                    {
                        difficulty = 3;
                        int qtrans1original = Random.Range(10, 100);
                        int qtrans1num2 = qtrans1original + DigitSum(qtrans1original);
                        int qtrans1num3 = qtrans1num2 + DigitSum(qtrans1num2);
                        int qtrans1num4 = qtrans1num3 + DigitSum(qtrans1num3);
                        int qtrans1num5 = qtrans1num4 + DigitSum(qtrans1num4);
                        int qtrans1num6 = qtrans1num5 + DigitSum(qtrans1num5);
                        int qtrans1num7 = qtrans1num6 + DigitSum(qtrans1num6);
                        int qtrans1num8 = qtrans1num7 + DigitSum(qtrans1num7);

                        optionlist.Add(qtrans1original);
                        optionlist.Add(qtrans1num2);
                        optionlist.Add(qtrans1num3);
                        optionlist.Add(qtrans1num4);
                        optionlist.Add(qtrans1num5);
                        optionlist.Add(qtrans1num6);
                        optionlist.Add(qtrans1num7);
                        result = qtrans1num8;


                    }
                    // questionposition starts with the answer, so the random distractors never
                    // equal it or each other.
                    questionposition.Add(result);
                    // The shown text is the terms joined by commas, followed by ",?".
                    string questionresult = Utils.Join(optionlist, ",");
                    questionresult += ",?";

                    singlequestion.GetComponent<Text>().text = questionresult;

                    // The answer goes to the choice at foldscaleposition1[0]. Every other choice
                    // gets a distinct value from result-10 to result+9, since integer Random.Range
                    // excludes the top, which leaves nineteen values besides the answer.
                    for (int i = 0; i < ChoiceTexts.Length; ++i)
                    {
                        if (i == foldscaleposition1[0])
                        {
                            ChoiceTexts[i].text = result + string.Empty;
                        }
                        else
                        {
                            int rand = Random.Range(result - 10, result + 10);
                            while (questionposition.Contains(rand))
                            {
                                rand = Random.Range(result - 10, result + 10);
                            }
                            questionposition.Add(rand);
                            ChoiceTexts[i].text = rand + string.Empty;

                        }
                    }
                    break;
                }
            // Mode 24: three circles of three numbers in ThreeHolderTexts, where holder i belongs
            // to circle i/3. quesdata holds one triple per circle satisfying the rule picked by
            // rand1. rand3 (0-8) is the holder shown as "?", and rand4 is one ordering of
            // positions shared by all circles.
            case 24:
                {
                    difficulty = 2;
                    ChooseUIGroup("threenumbercircle");
                    List<List<int>> quesdata = new List<List<int>>();
                    List<int> changedata = new List<int>();
                    int result = 0;

                    int rand1 = Random.Range(0, 6);
                    int rand2 = Random.Range(2, 10);
                    int rand3 = Random.Range(0, 9);

                    // Rule 0: first + second = third * rand2, with rand2 2-9. Example: rand2 3 and
                    // third 5 draw first from 1-14, and second is 15 - first, so both stay
                    // positive.
                    if (rand1 == 0)
                    {
                        int temp1 = 0;
                        int temp2 = 0;
                        int temp3 = 0;


                        for (int i = 0; i < 3; ++i)
                        {
                            temp1 = 0;
                            temp2 = 0;
                            temp3 = 0;
                            int temp11 = Random.Range(1, 20);
                            temp1 = Random.Range(1, temp11 * rand2);
                            temp2 = temp11 * rand2 - temp1;

                            List<int> tlist = new List<int>();
                            tlist.Add(temp1);
                            tlist.Add(temp2);
                            tlist.Add(temp11);
                            quesdata.Add(tlist);
                        }
                    }
                    else if (rand1 == 1)
                    {
                        // Rule 1: first - second = third * rand2, with second 1-99.
                        int temp1 = 0;
                        int temp2 = 0;
                        int temp3 = 0;


                        for (int i = 0; i < 3; ++i)
                        {
                            temp1 = 0;
                            temp2 = 0;
                            temp3 = 0;
                            int temp11 = Random.Range(1, 20);
                            temp2 = Random.Range(1, 100);
                            temp1 = temp2 + temp11 * rand2;

                            List<int> tlist = new List<int>();
                            tlist.Add(temp1);
                            tlist.Add(temp2);
                            tlist.Add(temp11);
                            quesdata.Add(tlist);
                        }
                    }
                    else if (rand1 == 2)
                    {
                        // Rule 2: the three numbers add up to one constant, 50-99, shared by all
                        // circles. The third is the constant minus the other two.
                        int temp1 = Random.Range(50, 100);
                        for (int i = 0; i < 3; ++i)
                        {
                            int temp2 = Random.Range(1, 50);
                            int temp3 = Random.Range(1, 50);
                            int temp4 = temp1 - temp2 - temp3;
                            
                            List<int> tlist = new List<int>();
                            tlist.Add(temp2);
                            tlist.Add(temp3);
                            tlist.Add(temp4);
                            quesdata.Add(tlist);
                        }
                    }
                    else if (rand1 == 3)
                    {
                        // Rule 3: first = third + r and second = third + temp11 - first, so first
                        // + second - 2*third = temp11, a constant 50-99 for every circle.
                        int temp11 = Random.Range(50, 100);
                        for (int i = 0; i < 3; ++i)
                        {
                            int temp1 = 0;
                            int temp2 = 0;

                            int temp3 = Random.Range(1, 50);

                            temp1 = temp3 + Random.Range(1, temp11);
                            temp2 = temp3 + temp11 - temp1;

                            List<int> tlist = new List<int>();
                            tlist.Add(temp1);
                            tlist.Add(temp2);
                            tlist.Add(temp3);
                            quesdata.Add(tlist);
                        }
                    }
                    else if (rand1 == 4)
                    {
                        // Rule 4: the entries are temp1, temp3 and temp11, with temp1 + temp3 =
                        // 2*temp11 + temp2. So first + second - 2*third equals the shared temp2.
                        int temp2 = Random.Range(1, 50);
                        for (int i = 0; i < 3; ++i)
                        {
                            int temp1 = 0;
                            int temp3 = 0;

                            int temp11 = Random.Range(1, 100);

                            temp1 = temp11 + Random.Range(1, temp2);
                            temp3 = temp11 * 2 + temp2 - temp1;

                            List<int> tlist = new List<int>();
                            tlist.Add(temp1);
                            tlist.Add(temp3);
                            tlist.Add(temp11);
                            quesdata.Add(tlist);
                        }
                    }
                    else if (rand1 == 5)
                    {
                        // Rule 5: 2*first - second - third = temp4, shared by all circles.
                        // Example: temp4 10, second 6 and r = 4 give first 10 and third 2*10-10-6
                        // = 4. Check: 20-6-4 = 10.
                        int temp4 = Random.Range(1, 50);
                        for (int i = 0; i < 3; ++i)
                        {
                            int temp1 = 0;
                            int temp2 = 0;
                            int temp3 = 0;

                            int temp11 = Random.Range(1, 50);

                            temp1 = temp11 + Random.Range(1, temp4);
                            temp2 = temp1 * 2 - temp4 - temp11;

                            List<int> tlist = new List<int>();
                            tlist.Add(temp1);
                            tlist.Add(temp11);
                            tlist.Add(temp2);
                            quesdata.Add(tlist);
                        }
                    }

                    // One position order serves all three circles, so holder position k of every
                    // circle shows entry rand4[k].
                    List<int> rand4 = Global.CreatRandomList(3, 3);

                    for (int i = 0; i < ThreeHolderTexts.Length; ++i)
                    {
                        // The hidden holder's value becomes the answer and is written to choice
                        // foldscaleposition1[0].
                        if (i == rand3)
                        {
                            ThreeHolderTexts[i].text = "?";
                            result = quesdata[i / 3][rand4[i % 3]];
                            changedata.Add(result);
                            ChoiceTexts[foldscaleposition1[0]].text = result + string.Empty;
                        }
                        else
                        {
                            ThreeHolderTexts[i].text = quesdata[i / 3][rand4[i % 3]] + string.Empty;
                        }
                    }

                    for (int i = 0; i < ChoiceTexts.Length; ++i)
                    {
                        if (i != foldscaleposition1[0])
                        {
                            // Distractors lie between max(0, result-10) and result+9 and avoid the
                            // answer and each other. The lower bound keeps choices near zero from
                            // going negative.
                            int rand = Random.Range(Mathf.Max(0, result - 10), result + 10);
                            while (changedata.Contains(rand))
                            {
                                rand = Random.Range(Mathf.Max(0, result - 10), result + 10);
                            }
                            changedata.Add(rand);
                            ChoiceTexts[i].text = rand + string.Empty;
                        }
                    }
                    break;
                }
            // Mode 25: like mode 24 with four numbers per circle (circle i/4). The fourth number
            // always stays in the fourth holder, and rand4 orders only the first three. rand3 is
            // 0-11, so any of the twelve holders can be hidden.
            case 25:
                {
                    difficulty = 2;
                    ChooseUIGroup("fournumbercircle");
                    List<List<int>> quesdata = new List<List<int>>();
                    List<int> changedata = new List<int>();
                    int result = 0;

                    int rand1 = Random.Range(0, 7);
                    int rand2 = Random.Range(2, 10);
                    int rand3 = Random.Range(0, 12);

                    // Rule 0: first + second + third = fourth * rand2, where the third is whatever
                    // remains of the total after the first two.
                    if (rand1 == 0)
                    {
                        int temp1 = 0;
                        int temp2 = 0;
                        int temp3 = 0;
                        int temp4 = 0;


                        for (int i = 0; i < 3; ++i)
                        {
                            temp1 = 0;
                            temp2 = 0;
                            temp3 = 0;
                            temp4 = 0;
                            int temp22 = Random.Range(1, 20);
                            temp1 = Random.Range(1, temp22 * rand2);
                            temp2 = Random.Range(1, temp22 * rand2-temp1);
                            temp3 = temp22 * rand2 - temp1-temp2;

                            List<int> tlist = new List<int>();
                            tlist.Add(temp1);
                            tlist.Add(temp2);
                            tlist.Add(temp3);
                            tlist.Add(temp22);
                            quesdata.Add(tlist);
                        }
                    }
                    else if (rand1 == 1)
                    {
                        // Rule 1: first + second = third * fourth, with both factors 1-19.
                        int temp1 = 0;
                        int temp2 = 0;
                        int temp3 = 0;
                        int temp4 = 0;


                        for (int i = 0; i < 3; ++i)
                        {
                            temp1 = 0;
                            temp2 = 0;
                            temp3 = 0;
                            temp4 = 0;
                            int temp22 = Random.Range(1, 20);
                            int temp33 = Random.Range(1, 20);
                            temp1 = Random.Range(1, temp22 * temp33);
                            temp2 = temp33*temp22 - temp1;

                            List<int> tlist = new List<int>();
                            tlist.Add(temp1);
                            tlist.Add(temp2);
                            tlist.Add(temp22);
                            tlist.Add(temp33);
                            quesdata.Add(tlist);
                        }
                    }
                    else if (rand1 == 2)
                    {
                        // Rule 2: first = second + third * fourth.
                        int temp1 = Random.Range(50, 100);
                        for (int i = 0; i < 3; ++i)
                        {
                            int temp3 = Random.Range(1, 100);
                            int temp4 = Random.Range(1, 20);
                            int temp44 = Random.Range(1, 20);

                            int temp2 = temp3 + temp44 * temp4;
                            List<int> tlist = new List<int>();
                            tlist.Add(temp2);
                            tlist.Add(temp3);
                            tlist.Add(temp4);
                            tlist.Add(temp44);
                            quesdata.Add(tlist);
                        }
                    }
                    else if (rand1 == 3)
                    {
                        // Rule 3: third = (second - first) * fourth. The second is the first plus
                        // temp3 (2-9), and the third is temp44 * temp3.
                        int temp11 = Random.Range(50, 100);
                        for (int i = 0; i < 3; ++i)
                        {
                            int temp1 = 0;
                            int temp2 = 0;

                            int temp3 = Random.Range(2, 10);

                            int temp33 = Random.Range(1, 100);

                            int temp4 = temp33+temp3;

                            int temp44 = Random.Range(1, 20);

                            int temp444 = 0;
                            
                            temp444 = temp44 * temp3;
                            List<int> tlist = new List<int>();
                            tlist.Add(temp33);
                            tlist.Add(temp4);
                            tlist.Add(temp444);
                            tlist.Add(temp44);
                            quesdata.Add(tlist);
                        }
                    }
                    else if (rand1 == 4)
                    {
                        // Rule 4: fourth = (second - first) * third, with the difference temp33 in
                        // 2-9.
                        int temp2 = Random.Range(1, 50);
                        for (int i = 0; i < 3; ++i)
                        {
                            int temp1 = 0;
                            int temp3 = 0;

                            int temp33 = Random.Range(2, 10);

                            int temp11 = Random.Range(1, 100);

                            int temp4 = Random.Range(1, 20);

                            temp1 = temp11 + temp33;
                            temp3 = temp4 * temp33;

                            List<int> tlist = new List<int>();
                            tlist.Add(temp11);
                            tlist.Add(temp1);
                            tlist.Add(temp4);
                            tlist.Add(temp3);
                            quesdata.Add(tlist);
                        }
                    }
                    else if (rand1 == 5)
                    {
                        // Rule 5: 2*first - second - third = fourth, where the fourth (temp44,
                        // 1-19) is drawn separately for each circle.
                        int temp4 = Random.Range(1, 50);
                        for (int i = 0; i < 3; ++i)
                        {
                            int temp1 = 0;
                            int temp2 = 0;
                            int temp3 = 0;
                            int temp11 = 0;

                            int temp22 = Random.Range(1, 50);

                            int temp44 = Random.Range(1, 20);



                            temp1 = temp22 + Random.Range(1, temp44);

                            temp2 = temp1 * 2 - temp44 - temp22;

                            List<int> tlist = new List<int>();
                            tlist.Add(temp1);
                            tlist.Add(temp22);
                            tlist.Add(temp2);
                            tlist.Add(temp44);
                            quesdata.Add(tlist);
                        }
                    }
                    else if (rand1 == 6)
                    {
                        // Rule 6: first * second = third + fourth, with both factors 1-9.
                        int temp11 = Random.Range(1, 50);
                        for (int i = 0; i < 3; ++i)
                        {
                            int temp1 = Random.Range(1, 10);

                            int temp2 = Random.Range(1, 10);

                            int temp3 = 0;

                            int temp4 = Random.Range(1, temp1 * temp2);

                            temp3 = temp1 * temp2 - temp4;

                            List<int> tlist = new List<int>();
                            tlist.Add(temp1);
                            tlist.Add(temp2);
                            tlist.Add(temp3);
                            tlist.Add(temp4);
                            quesdata.Add(tlist);
                        }
                    }

                    

                    List<int> rand4 = Global.CreatRandomList(3, 3);

                    for (int i = 0; i < FourHolderTexts.Length; ++i)
                    {
                        // The fourth holder of each circle shows entry 3. The other holders go
                        // through rand4, whose three entries cover exactly i%4 values 0-2.
                        if (i % 4 == 3)
                        {
                            FourHolderTexts[i].text = quesdata[i / 4][3] + string.Empty;
                        }
                        else
                        {
                            FourHolderTexts[i].text = quesdata[i / 4][rand4[i % 4]] + string.Empty;
                        }
                        // The hidden holder reads the same entry it would have shown, so the
                        // answer matches the rule's value at that spot.
                        if (i == rand3)
                        {
                            FourHolderTexts[i].text = "?";
                            if (i % 4 == 3)
                            {
                                result = quesdata[i / 4][3];
                            }
                            else
                            {
                                result = quesdata[i / 4][rand4[i % 4]];
                            }
                            changedata.Add(result);
                            ChoiceTexts[foldscaleposition1[0]].text = result + string.Empty;
                        }
                    }


                    for (int i = 0; i < ChoiceTexts.Length; ++i)
                    {
                        if (i != foldscaleposition1[0])
                        {
                            int rand = Random.Range(Mathf.Max(0, result - 10), result + 10);
                            while (changedata.Contains(rand))
                            {
                                rand = Random.Range(Mathf.Max(0, result - 10), result + 10);
                            }
                            changedata.Add(rand);
                            ChoiceTexts[i].text = rand + string.Empty;
                        }
                    }
                    break;
                }

            // Mode 26: five numbers per circle (circle i/5). The fifth stays last, and rand4
            // orders the other four. rand3 is 0-11, so the hidden holder is one of the first
            // twelve.
            case 26:
                {
                    difficulty = 2;
                    ChooseUIGroup("fivenumbercircle");
                    List<List<int>> quesdata = new List<List<int>>();
                    List<int> changedata = new List<int>();
                    int result = 0;

                    int rand1 = Random.Range(0, 5);
                    int rand2 = Random.Range(2, 10);
                    int rand3 = Random.Range(0, 12);

                    // Rule 0: fifth = first*second + third*fourth. Example: 3, 4, 2, 5 give 22.
                    if (rand1 == 0)
                    {
                        for (int i = 0; i < 3; ++i)
                        {
                            int temp1 = Random.Range(1, 20);
                            int temp2 = Random.Range(1, 20);
                            int temp3 = Random.Range(1, 20);
                            int temp4 = Random.Range(1, 20);
                            int temp22 = temp1 * temp2 + temp3 * temp4;

                            List<int> tlist = new List<int>();
                            tlist.Add(temp1);
                            tlist.Add(temp2);
                            tlist.Add(temp3);
                            tlist.Add(temp4);
                            tlist.Add(temp22);
                            quesdata.Add(tlist);
                        }
                    }
                    else if (rand1 == 1)
                    {
                        // Rule 1: fifth = first*second - third*fourth, kept non-negative. A
                        // negative difference is negated and the factors reordered so the larger
                        // product comes first. Example: 2, 3, 4, 5 give 6 - 20 = -14, stored as 4,
                        // 5, 3, 2 with 14, and 4*5 - 3*2 = 14.
                        for (int i = 0; i < 3; ++i)
                        {
                            int temp1 = Random.Range(1, 20);
                            int temp2 = Random.Range(1, 20);
                            int temp3 = Random.Range(1, 20);
                            int temp4 = Random.Range(1, 20);
                            int temp22 = temp1 * temp2 - temp3*temp4;
                            if(temp22<0)
                            {
                                temp22 = -temp22;
                                int temptemp1 = temp1;
                                temp1 = temp3;
                                temp3 = temp2;
                                temp2 = temp4;
                                temp4 = temptemp1;

                            }

                            List<int> tlist = new List<int>();
                            tlist.Add(temp1);
                            tlist.Add(temp2);
                            tlist.Add(temp3);
                            tlist.Add(temp4);
                            tlist.Add(temp22);
                            quesdata.Add(tlist);
                        }
                    }
                    else if (rand1 == 2)
                    {
                        // Rule 2: fifth = (first + second) * (third - fourth). A negative result
                        // is negated and the third and fourth swapped.
                        int temp2 = Random.Range(50, 100);
                        for (int i = 0; i < 3; ++i)
                        {

                            int temp1 = Random.Range(1, 20);
                            int temp3 = Random.Range(1, 20);
                            int temp4 = Random.Range(1, 20);
                            int temp44 = Random.Range(1, 20);

                            int temp22 = (temp1 + temp3)*(temp4-temp44);
                            if(temp22<0)
                            {
                                temp22 = -temp22;
                                int temptemp1 = temp4;
                                temp4 = temp44;
                                temp44 = temptemp1;
                            }

                            List<int> tlist = new List<int>();
                            tlist.Add(temp1);
                            tlist.Add(temp3);
                            tlist.Add(temp4);
                            tlist.Add(temp44);
                            tlist.Add(temp22);
                            quesdata.Add(tlist);
                        }
                    }
                    else if (rand1 == 3)
                    {
                        // Rule 3: fifth = (first - second) * (third - fourth). Each subtrahend is
                        // drawn below its partner, so both differences are positive.
                        int temp2 = Random.Range(50, 100);
                        for (int i = 0; i < 3; ++i)
                        {

                            int temp1 = Random.Range(2, 20);
                            int temp2_1 = Random.Range(1, temp1);
                            int temp3 = Random.Range(2, 20);
                            int temp4 = Random.Range(1, temp3);
                            int temp22 = (temp1-temp2_1)*(temp3-temp4);
                            if(temp22<0)
                            {
                                temp22 = -temp22;
                                int temptemp1 = temp3;
                                temp3 = temp4;
                                temp4 = temptemp1;

                            }

                            List<int> tlist = new List<int>();
                            tlist.Add(temp1);
                            tlist.Add(temp2_1);
                            tlist.Add(temp3);
                            tlist.Add(temp4);
                            tlist.Add(temp22);
                            quesdata.Add(tlist);
                        }
                    }
                    else if (rand1 == 4)
                    {
                        // Rule 4: the product temp33 * temp44, at most 9*49 = 441, is split into
                        // digits. The entries are hundreds, tens, temp33, units, temp44. Example:
                        // 7 * 23 = 161 gives 1, 6, 7, 1, 23.
                        int temp22 = Random.Range(1, 50);
                        for (int i = 0; i < 3; ++i)
                        {
                            int temp1 = Random.Range(2, 10);
                            int temp2 = 0;
                            int temp3 = Random.Range(1, 10);
                            int temp4 = 0;

                            int temp33 = Random.Range(1, 10);

                            int temp44 = Random.Range(10, 50);
                            temp2 = temp33*temp44/100;
                            temp3 = temp33*temp44/10%10;
                            temp4 = temp33*temp44%10;



                            List<int> tlist = new List<int>();
                            tlist.Add(temp2);
                            tlist.Add(temp3);
                            tlist.Add(temp33);
                            tlist.Add(temp4);
                            tlist.Add(temp44);
                            quesdata.Add(tlist);
                        }
                    }

                    // rand4 orders positions 0-3, and i % 5 is below 4 for every holder that is
                    // not the fifth.
                    List<int> rand4 = Global.CreatRandomList(4, 4);

                    for (int i = 0; i < FiveHolderTexts.Length; ++i)
                    {
                        if (i % 5 == 4)
                        {
                            FiveHolderTexts[i].text = quesdata[i / 5][4] + string.Empty;
                        }
                        else
                        {
                            FiveHolderTexts[i].text = quesdata[i / 5][rand4[i % 5]] + string.Empty;
                        }
                        // As in mode 25, the hidden holder's answer is the entry the holder would
                        // have shown.
                        if (i == rand3)
                        {
                            FiveHolderTexts[i].text = "?";
                            if (i % 5 == 4)
                            {
                                result = quesdata[i / 5][4];
                            }
                            else
                            {
                                result = quesdata[i / 5][rand4[i % 5]];
                            }
                            changedata.Add(result);
                            ChoiceTexts[foldscaleposition1[0]].text = result + string.Empty;
                        }
                    }

                    for (int i = 0; i < ChoiceTexts.Length; ++i)
                    {
                        if (i != foldscaleposition1[0])
                        {
                            int rand = Random.Range(Mathf.Max(0, result - 10), result + 10);
                            while (changedata.Contains(rand))
                            {
                                rand = Random.Range(Mathf.Max(0, result - 10), result + 10);
                            }
                            changedata.Add(rand);
                            ChoiceTexts[i].text = rand + string.Empty;
                        }
                    }
                    break;
                }
            // Mode 27: a 4x4 grid of letters A-D with sums for rows and columns. SymbolCalculate
            // combines numberposition with a sorted list of letter indices. Eight sums are built,
            // rows 0-3 then columns 0-3, and five of them are shown, one as "?", whose value is
            // the answer.
            case 27:
                {
                    difficulty = 3;
                    ChooseUIGroup("calculaterect");
                    // Four values below 20 that SymbolCalculate uses alongside the letter indices.
                    List<int> numberposition = Global.CreatRandomList(20, 4);

                    List<string> totalstrings = new List<string>();
                    List<int> changedata = new List<int>();
                    List<int> tempnumberlist1 = new List<int>();
                    List<int> tempnumberlist2 = new List<int>();
                    List<int> tempnumberlist3 = new List<int>();
                    List<int> tempnumberlist4 = new List<int>();
                    List<List<int>> temptotal = new List<List<int>>();
                    List<int> tempsum1 = new List<int>();
                    List<int> tempsum2 = new List<int>();
                    List<int> tempsum3 = new List<int>();
                    List<int> tempsum4 = new List<int>();
                    List<int> tempsum5 = new List<int>();
                    List<int> tempsum6 = new List<int>();
                    List<int> tempsum7 = new List<int>();
                    List<int> tempsum8 = new List<int>();
                    List<int> sums = new List<int>();
                    bool enoughsums = false;
                    // Regenerates the grid until more than four of the eight lines have different
                    // letter multisets. The five sums shown can then come from five different
                    // multisets.
                    while (!enoughsums)
                    {
                        totalstrings.Clear();
                        tempnumberlist1.Clear();
                        tempnumberlist2.Clear();
                        tempnumberlist3.Clear();
                        tempnumberlist4.Clear();
                        tempsum1.Clear();
                        tempsum2.Clear();
                        tempsum3.Clear();
                        tempsum4.Clear();
                        tempsum5.Clear();
                        tempsum6.Clear();
                        tempsum7.Clear();
                        tempsum8.Clear();
                        temptotal.Clear();
                        changedata.Clear();
                        sums.Clear();
                        // Each row is four random letter indices 0-3, and letters may repeat
                        // within a row.
                        for (int i = 0; i < 4; ++i)
                        {
                            tempnumberlist1.Add(UnityEngine.Random.Range(0, 4));
                            tempnumberlist2.Add(UnityEngine.Random.Range(0, 4));
                            tempnumberlist3.Add(UnityEngine.Random.Range(0, 4));
                            tempnumberlist4.Add(UnityEngine.Random.Range(0, 4));
                        }

                        // Each line is copied and sorted, so lines with the same letters in any
                        // order get the same key.
                        tempsum1.AddRange(tempnumberlist1);
                        tempsum1.Sort();
                        temptotal.Add(tempsum1);
                        sums.Add(SymbolCalculate(numberposition, tempsum1));

                        tempsum2.AddRange(tempnumberlist2);
                        tempsum2.Sort();
                        temptotal.Add(tempsum2);
                        sums.Add(SymbolCalculate(numberposition, tempsum2));


                        tempsum3.AddRange(tempnumberlist3);
                        tempsum3.Sort();
                        temptotal.Add(tempsum3);
                        sums.Add(SymbolCalculate(numberposition, tempsum3));


                        tempsum4.AddRange(tempnumberlist4);
                        tempsum4.Sort();
                        temptotal.Add(tempsum4);
                        sums.Add(SymbolCalculate(numberposition, tempsum4));


                        // Columns: entry k of each row list forms column k.
                        tempsum5.Add(tempnumberlist1[0]);
                        tempsum5.Add(tempnumberlist2[0]);
                        tempsum5.Add(tempnumberlist3[0]);
                        tempsum5.Add(tempnumberlist4[0]);
                        tempsum5.Sort();
                        temptotal.Add(tempsum5);
                        sums.Add(SymbolCalculate(numberposition, tempsum5));


                        tempsum6.Add(tempnumberlist1[1]);
                        tempsum6.Add(tempnumberlist2[1]);
                        tempsum6.Add(tempnumberlist3[1]);
                        tempsum6.Add(tempnumberlist4[1]);
                        tempsum6.Sort();
                        temptotal.Add(tempsum6);
                        sums.Add(SymbolCalculate(numberposition, tempsum6));

                        tempsum7.Add(tempnumberlist1[2]);
                        tempsum7.Add(tempnumberlist2[2]);
                        tempsum7.Add(tempnumberlist3[2]);
                        tempsum7.Add(tempnumberlist4[2]);
                        tempsum7.Sort();
                        temptotal.Add(tempsum7);
                        sums.Add(SymbolCalculate(numberposition, tempsum7));

                        tempsum8.Add(tempnumberlist1[3]);
                        tempsum8.Add(tempnumberlist2[3]);
                        tempsum8.Add(tempnumberlist3[3]);
                        tempsum8.Add(tempnumberlist4[3]);
                        tempsum8.Sort();
                        temptotal.Add(tempsum8);
                        sums.Add(SymbolCalculate(numberposition, tempsum8));

                        // changedata records the line index of the first line with each new
                        // multiset. For example, rows A A B C and C B A A give one entry.
                        for (int i = 0; i < temptotal.Count; ++i)
                        {
                            if (!totalstrings.Contains(Global.ArrayToString(temptotal[i])))
                            {
                                changedata.Add(i);
                                totalstrings.Add(Global.ArrayToString(temptotal[i]));
                            }
                        }
                        // More than four distinct multisets are needed because five lines are
                        // picked from changedata below.
                        if (totalstrings.Count > 4)
                        {
                            enoughsums = true;
                        }

                    }

                    // RectSymbolTexts 0-15 are filled row by row. Text i shows entry i%4 of row
                    // i/4, with 0-3 mapped to A-D.
                    for (int i = 0; i < 16; ++i)
                    {
                        if (i < 4)
                        {
                            if (tempnumberlist1[i] == 0)
                            {
                                RectSymbolTexts[i].text = "A";
                            }
                            else if (tempnumberlist1[i] == 1)
                            {
                                RectSymbolTexts[i].text = "B";
                            }
                            else if (tempnumberlist1[i] == 2)
                            {
                                RectSymbolTexts[i].text = "C";
                            }
                            else if (tempnumberlist1[i] == 3)
                            {
                                RectSymbolTexts[i].text = "D";
                            }
                        }
                        else if (i < 8)
                        {
                            if (tempnumberlist2[i % 4] == 0)
                            {
                                RectSymbolTexts[i].text = "A";
                            }
                            else if (tempnumberlist2[i % 4] == 1)
                            {
                                RectSymbolTexts[i].text = "B";
                            }
                            else if (tempnumberlist2[i % 4] == 2)
                            {
                                RectSymbolTexts[i].text = "C";
                            }
                            else if (tempnumberlist2[i % 4] == 3)
                            {
                                RectSymbolTexts[i].text = "D";
                            }
                        }
                        else if (i < 12)
                        {
                            if (tempnumberlist3[i % 4] == 0)
                            {
                                RectSymbolTexts[i].text = "A";
                            }
                            else if (tempnumberlist3[i % 4] == 1)
                            {
                                RectSymbolTexts[i].text = "B";
                            }
                            else if (tempnumberlist3[i % 4] == 2)
                            {
                                RectSymbolTexts[i].text = "C";
                            }
                            else if (tempnumberlist3[i % 4] == 3)
                            {
                                RectSymbolTexts[i].text = "D";
                            }
                        }
                        else if (i < 16)
                        {
                            if (tempnumberlist4[i % 4] == 0)
                            {
                                RectSymbolTexts[i].text = "A";
                            }
                            else if (tempnumberlist4[i % 4] == 1)
                            {
                                RectSymbolTexts[i].text = "B";
                            }
                            else if (tempnumberlist4[i % 4] == 2)
                            {
                                RectSymbolTexts[i].text = "C";
                            }
                            else if (tempnumberlist4[i % 4] == 3)
                            {
                                RectSymbolTexts[i].text = "D";
                            }
                        }
                    }

                    // Five distinct positions in changedata pick the sums to show, and the last
                    // one becomes the "?". RectSumTexts is indexed by line: 0-3 are rows and 4-7
                    // are columns.
                    List<int> rand = Global.CreatRandomList(changedata.Count, 5);
                    List<int> choicevalues = new List<int>();

                    int result = 0;
                    for (int i = 0; i < rand.Count; ++i)
                    {
                        if (i == rand.Count - 1)
                        {
                            RectSumTexts[changedata[rand[i]]].text = "?";
                            result = sums[changedata[rand[i]]];
                        }
                        else
                        {
                            RectSumTexts[changedata[rand[i]]].text = sums[changedata[rand[i]]] + string.Empty;
                        }
                    }

                    choicevalues.Add(result);
                    // Choice foldscaleposition1[0] gets the answer, and the others get distinct
                    // values from result-10 to result+9.
                    for (int i = 0; i < ChoiceTexts.Length; ++i)
                    {
                        if (i != foldscaleposition1[0])
                        {
                            int rand2 = Random.Range(result - 10, result + 10);
                            while (choicevalues.Contains(rand2))
                            {
                                rand2 = Random.Range(result - 10, result + 10);
                            }
                            choicevalues.Add(rand2);
                            ChoiceTexts[i].text = rand2 + string.Empty;
                        }
                        else
                        {
                            ChoiceTexts[i].text = result + string.Empty;
                        }
                    }
                    break;
                }
            // Any other mode leaves the holders empty after the clearing at the start.
            default:
                break;
        }
    }

}
