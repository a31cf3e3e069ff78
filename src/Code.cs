using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Selrelia Code/Code v3")]
public class Code : Vars
{
    /// <summary>
    /// Each statement is words separated by spaces. Commas and line breaks both end a statement,
    /// tabs are removed, and everything after ';' is ignored. A routine starts at 'void name' and
    /// runs until the next void or a stop.
    /// </summary>
    [TextArea(5, 20)] public string code;   //tablature go script here!
    /// <summary>
    /// One entry per statement after splitting, so indices here are the same numbers stored in
    /// func, LastLine and CurrentLine.
    /// </summary>
    Codes[] Text;
    /// <summary>
    /// LastLine is the resume point of a paused routine, and LateUpdate passes LastLine - 1 because
    /// ScriptReader starts one line after its argument; CurrentLine is the line now running and is
    /// moved by jumps and waits.
    /// </summary>
    int LastLine, CurrentLine;
    /// <summary>
    /// Set while a routine is paused; update, fixed, mouse, use, useMe, step and work are skipped
    /// until LateUpdate clears it.
    /// </summary>
    bool BeenDelay;
    /// <summary>
    /// The Time.time at which the running delay ends, or 0 when no delay is counting; one value is
    /// shared by every delay line in this component.
    /// </summary>
    float DelayTime;

    /// <summary>
    /// text and text2 only grow, through the text and text2 commands, and are compared by 'if text'
    /// and 'if text2'.
    /// </summary>
    string text;
    string text2;
    int stepNum;
    int stepTask;

    /// <summary>
    /// Routine name to the index of its void line, filled in Awake.
    /// </summary>
    Dictionary<string, int> func = new Dictionary<string, int>();

    /// <summary>
    /// The object most recently made by create or replace, reachable in scripts as 'last'.
    /// </summary>
    GameObject Last;
    GameObject Coll;
    /// <summary>
    /// Slots addressed by 'lib!N' and by object name with 'obj!name'; the lib command can overwrite
    /// a slot.
    /// </summary>
    public GameObject[] ObjectLib;

    private void Awake()
    {
        // With no script Text stays null, but Try then always returns -1 and ScriptReader checks
        // for -1 before reading Text.
        if (Game.isEmpty(code)) return;

        code = code.Replace("\t", string.Empty);
        // Commas become line breaks, so 'a 1, b 2' is two statements.
        code = code.Replace(",", "\n");

        string[] split = code.Split("\n"[0]);   //line per line

        Text = new Codes[split.Length];

        for (int i = 0; i < split.Length; i++)  //Separando as linhas da TABLATURA
        {
            // Comment stripping runs after commas were turned into line breaks, so a comma inside
            // a ';' comment still starts a new statement.
            if (split[i].IndexOf(";") > -1)
            {
                string[] split2 = split[i].Split(";"[0]);
                split[i] = split2[0];
            }

            Text[i] = new Codes();
            // RemoveEmptyEntries lets repeated spaces separate words and turns a blank statement
            // into an empty array, which ScriptCore treats as doing nothing.
            Text[i].Word = split[i].Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

            if (Text[i].Word.Length > 1)
            {
                // Dictionary.Add throws on a second void with the same name, so each routine name
                // may appear once; a bare 'void' is not registered but still ends the routine
                // above it.
                if (Text[i].Word[0] == "void")
                {
                    func.Add(Text[i].Word[1], i);
                }
            }
        }

        // The awake routine runs only after the whole script is parsed, so it can already jump to
        // any line.
        ScriptReader(Try("awake"));
    }
    private void Start()
    {
        ScriptReader(Try("start"));
    }
    private void OnDestroy()
    {
        ScriptReader(Try("destroy"));
    }
    /// <summary>
    /// Because of the BeenDelay check, a waiting routine is not restarted from its void line each
    /// frame; LateUpdate continues it instead.
    /// </summary>
    private void Update()
    {
        if (BeenDelay == false)
        {
            ScriptReader(Try("update"));
        }
    }
    private void FixedUpdate()
    {
        // fixed runs only while no menu is open and nothing is paused.
        if (Game.Menus.Count > 0) return;

        if (BeenDelay == false)
            ScriptReader(Try("fixed"));
    }

    /// <summary>
    /// True between an ask line opening its menu and that line reading Game.Answer.
    /// </summary>
    bool AskInit;
    private void LateUpdate()
    {
        // A waiting ask is resumed as soon as Game.Answer is filled, even with menus still open.
        // LastLine holds the ask line itself, so it runs again and reads the answer.
        if (AskInit && !Game.isEmpty(Game.Answer))  //Hey face is working
        {
            BeenDelay = false;
            ScriptReader(LastLine - 1);
            return;
        }

        // Every other pause resumes only while no menu is open. A delay line is run again each
        // frame and pauses again until its time has passed.
        if (Game.Menus.Count > 0) return;

        if (BeenDelay == true)
        {
            BeenDelay = false;
            ScriptReader(LastLine - 1);
        }
    }

    /// <summary>
    /// Unity calls this when a mouse click is released over this object's collider.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        if (BeenDelay == false)
        {
            ScriptReader(Try("mouse"));
        }
    }
    /// <summary>
    /// UseIt, UseMyContent and StepIt run use, useMe and step only when nothing is paused; a call
    /// that arrives during a pause is dropped, not queued.
    /// </summary>
    public void UseIt()
    {
        if (BeenDelay == false)
        {
            ScriptReader(Try("use"));
        }
    }
    /// <summary>
    /// Unlike the other entry points, press, start and destroy run without checking BeenDelay.
    /// </summary>
    public void PressIt()
    {
        ScriptReader(Try("press"));
    }
    public void UseMyContent()
    {
        if (BeenDelay == false)
        {
            ScriptReader(Try("useMe"));
        }
    }
    public void StepIt()
    {
        if (BeenDelay == false)
        {
            ScriptReader(Try("step"));
        }
    }
    public void WorkIt(int _step, int _stepTask)
    {
        print("WorkIt: " + _stepTask);
        if (BeenDelay == false)
        {
            SetIVar("stepNum", _step);
            SetIVar("stepTask", _stepTask);
            ScriptReader(Try("work"));
        }
    }

    /// <summary>
    /// Runs the lines after thatNumber, which is a void line from Try or LastLine - 1 when
    /// resuming. Jumps work because ScriptCore may move CurrentLine and the loop then adds one, so
    /// a jump to an else, case or end line continues just past it.
    /// </summary>
    void ScriptReader(int thatNumber)
{
    if (thatNumber == -1) return;
    if (Text.Length == 0) return;
    // A void on the last line has no body to run.
    if (thatNumber + 1 >= Text.Length) return;

        LastLine = thatNumber + 1;   //lendo o "update"
    CurrentLine = LastLine;

    while (CurrentLine < Text.Length)   //Readind line per line (update)
    {
        if (CurrentLine >= Text.Length) return;

        LastLine = CurrentLine + 1;
        string check = ScriptCore(CurrentLine);
        if(check != null)
        {
            switch (check)
            {
                case "delay":
                    BeenDelay = true;
                    // A waiting line sets CurrentLine to its own index minus one, so LastLine
                    // becomes that line and it is run again on resume. menu and talk leave
                    // CurrentLine alone, so their resume starts on the line after them.
                    LastLine = CurrentLine+1;
                    return;
                case "stop":
                    // 0 marks that there is nothing to resume.
                    LastLine = 0;
                    return;
            }
        }
        CurrentLine++;
    }
    LastLine = 0;    //End of "Update"
}

    /// <summary>
    /// Runs script line n and returns 'stop' to end the routine, 'delay' to pause it, 'ok' after a
    /// jump, or an empty string. A first word missing from the switch falls through to the variable
    /// assignment checks at the end.
    /// </summary>
    string ScriptCore(int n)
    {
        if (Text[n].Word.Length == 0) return string.Empty;

        int nivelIf = 0;
        string txt;
        // Holds at most seven words; later words are ignored and missing ones stay null, so the
        // commands test for empty arguments rather than the array length.
        string[] WORD = new string[7];
        for (int i = 0; i < Text[n].Word.Length; i++)
        {
            if (i >= 7) break;
            WORD[i] = Text[n].Word[i];
        }

        switch (WORD[0])
        {
            // 'print label value' prints the label with the value read as an integer; with no
            // value only the label is printed.
            case "print":   //1
                if (!Game.isEmpty(WORD[2]))
                    print("Print (" + this.gameObject.name + "): " + WORD[1] + " " + GrabInt(WORD[2]));
                else
                    print("PRINT (" + this.gameObject.name + "): " + WORD[1]);
                break;

            // Same as print, but the value is resolved as text.
            case "printStr":   //2
                if (!Game.isEmpty(WORD[2]))
                    print("Print (" + this.gameObject.name + "): " + WORD[1] + " " + GrabName(WORD[2]));
                else
                    print("PRINT_STR (" + this.gameObject.name + "): " + WORD[1]);
                break;

            // Running into the next routine's void line ends the current routine.
            case "void":   //3
                return "stop";

            // Appends each resolved word plus '/' to Game.Choices, up to six words, stopping at
            // the first empty one; 'ask+ Yes No' adds 'Yes/No/'.
            case "ask+":      //4 PEdindo os Menus do HUD
                for (int i = 1; i <= 6; i++)
                {
                    string s = "/";
                    if (i == 0) s = string.Empty;

                    if (!Game.isEmpty(WORD[i]))
                        Game.Choices += GrabName(WORD[i]) + s;
                    else
                        break;
                }
                break;

            // 'ask a b face faceArg [menu]': words 1 and 2 go to OpenMenu, word 3 is the face
            // object, word 4 is passed to CreateFace as written, and word 5 names the menu, with
            // TalkMenu as the default.
            case "ask":     //Create Menu by Name and Face
                if (!AskInit) //Init Message
                {
                    AskInit = true;
                    Game.it.CreateFace(GrabObject(WORD[3]), WORD[4]);
                    if (Game.isEmpty(WORD[5])) Game.it.OpenMenu("TalkMenu", GrabName(WORD[1]), GrabName(WORD[2]), true, null);
                    else Game.it.OpenMenu(GrabName(WORD[5]), GrabName(WORD[1]), GrabName(WORD[2]), true,null);
                }

                if (Game.isEmpty(Game.Answer))   //No ANSWER yet
                {
                    CurrentLine = n - 1;
                    return "delay";
                }
                else
                {
                    // The answer is cleared before CheckCase, so a later ask or 'if ask' does not
                    // see it again. Execution goes to the case matching the answer, else to def,
                    // else to the block's end.
                    txt = Game.Answer;
                    Game.Answer = string.Empty;
                    AskInit = false;
                    return CheckCase(n, txt);
                }

            case "switch":
                // Without 'str' the value is read as an integer and turned into text, so 'case 3'
                // matches integer 3; with 'str' it is resolved as text.
                if (WORD[2] != "str") txt = string.Empty + GrabInt(WORD[1]);
                else txt = GrabName(WORD[1]);

                return CheckCase(n, txt);

            // When the condition holds, the next line runs. Otherwise the scan below finds the
            // matching else or end, counting nested if, ifNot, switch and ask blocks, which all
            // close with end. Example 'if A / if B / end / else': with A false, 'if B' raises
            // depth to 1, 'end' lowers it to 0, and the else at depth 0 is taken, so execution
            // continues after it.
            case "if":
                if (IfCore(WORD))       //Se for True Segue em frente
                {

                }
                else    //se For Falso vai para o "else" ou "end". se n'ao achar então "stop"
                {
                    nivelIf = 0;
                    for (int i = n + 1; i < Text.Length; i++)
                    {
                        if (Text[i].Word.Length > 0)
                        {
                            string check = Text[i].Word[0];

                            if (check == "if" || check == "ifNot" || check == "switch" || check == "ask") nivelIf++;
                            else
                            {
                                // Meeting another routine's void before a match ends this routine.
                                if (check == "void") return "stop";

                                if (check == "end")
                                {
                                    nivelIf--;
                                    if (nivelIf < 0)
                                    {
                                        CurrentLine = i;
                                        return "ok";
                                    }
                                }
                                if (check == "else" && nivelIf == 0)
                                {
                                    CurrentLine = i;
                                    return "ok";
                                }
                            }
                        }
                    }
                    return "stop";
                }

                break;

            // The mirror of if: the next line runs when the condition is false, and when it is
            // true the same forward search skips to else or end.
            case "ifNot":               //se o IF da False ele pula pra proxima linha
                if (IfCore(WORD))       //Se for True Pula num proximo end
                {
                    nivelIf = 0;
                    for (int i = n + 1; i < Text.Length; i++)
                    {
                        if (Text[i].Word.Length > 0)
                        {
                            string check = Text[i].Word[0];

                            if (check == "if" || check == "ifNot" || check == "switch" || check == "ask") nivelIf++;
                            else
                            {
                                if (check == "void") return "stop";

                                if (check == "end")
                                {
                                    nivelIf--;
                                    if (nivelIf < 0)
                                    {
                                        CurrentLine = i;
                                        return "ok";
                                    }
                                }
                                if (check == "else" && nivelIf == 0)
                                {
                                    CurrentLine = i;
                                    return "ok";
                                }
                            }
                        }
                    }
                    return "stop";
                }
                else
                {
                    //Seguir a execupção
                }
                break;

            // These are only reached by running into them from above, which happens at the end of
            // a taken if branch or of a case body. Skipping to the matching end means a case body
            // never falls through into the next case.
            case "else":                        //Se passar pelo "if" ele esta proibido de ser lido
            case "case":
            case "def":
                nivelIf = 0;
                for (int i = n + 1; i < Text.Length; i++)
                {
                    if (Text[i].Word.Length > 0)
                    {
                        string check = Text[i].Word[0];

                        if (check == "if" || check == "ifNot" || check == "switch" || check == "ask") nivelIf++;
                        else
                        {
                            if (check == "void") return "stop";

                            if (check == "end")
                            {
                                nivelIf--;
                                if (nivelIf < 0)
                                {
                                    CurrentLine = i;
                                    return "ok";
                                }
                            }
                        }
                    }
                }
                return "stop";

            case "end":
                break;

            case "stop":
                return "stop";

            case "off":
                return "stop";

            // 'delay N' waits N whole seconds. The first pass sets DelayTime, later passes rewind
            // and pause until the time has passed, and DelayTime then returns to 0 so the next
            // delay starts fresh.
            case "delay":
                if (DelayTime == 0) DelayTime = Time.time + GrabInt(WORD[1]);

                if (Time.time < DelayTime)
                {
                    CurrentLine = n - 1;
                    return "delay";
                }
                else DelayTime = 0;
                break;

            case "onCam":
                // The camera target takes this object's x and y, with z set to 0.
                CameraView.view = new Vector3(this.transform.position.x, this.transform.position.y, 0);
                break;

            case "setJam":
                Key.SetJam();
                break;

            case "exitGame":
                Application.Quit();
                break;

            case "sprite":
                GameObject GOsprite = GrabObject(WORD[1]);
                if (GOsprite)
                {
                    SpriteRenderer sr = GOsprite.GetComponent<SpriteRenderer>();
                    if (sr) sr.sprite = Lib.SPRITE(GrabName(WORD[2]));
                }
                break;

            // 'send target Method arg' calls Method on the target with the resolved text;
            // DontRequireReceiver keeps a missing method from raising an error.
            case "send":
                GameObject GO = GrabObject(WORD[1]);
                if (GO)
                {
                    txt = GrabName(WORD[3]);
                    GO.SendMessage(WORD[2], txt, SendMessageOptions.DontRequireReceiver);
                }
                break;

            case "sendInt":
                GameObject GO2 = GrabObject(WORD[1]);
                if (GO2)
                {
                    GO2.SendMessage(WORD[2], GrabInt(WORD[3]), SendMessageOptions.DontRequireReceiver);
                }
                break;

            case "alert":           // Game Message!
                txt = GrabName(WORD[1]);
                Message.it.Run(txt);
                break;

            // 'word text [color] [position]': color defaults to white and position to this object.
            // The text is lifted by 0.5 and moved 0.5 toward negative z. Random.Range with ints
            // excludes its maximum, so the fourth argument is from -10 to 9.
            case "word":
                Vector4 cor;
                if (!Game.isEmpty(WORD[2])) cor = GrabColor(WORD[2]);
                else cor = Vector4.one;

                Vector3 vetor;
                if (!Game.isEmpty(WORD[3])) vetor = GrabVector(WORD[3]) + new Vector3(0, 0.5f, -0.5f);
                else vetor = this.transform.position + new Vector3(0, 0.5f, -0.5f);
                Game.it.CreateText(GrabName(WORD[1]), vetor, cor, Random.Range(-10, 10), 1f);
                break;

            case "level":
                // The third argument is read in hundredths.
                Game.it.LoadLEVEL(GrabName(WORD[1]), GrabName(WORD[2]), GrabFloat(WORD[3]));
                break;

            // Creates the variable only if it is absent, so running the line again keeps the
            // current value. A name starting with '$' goes to Game's tables, any other to this
            // object's, and the first character is dropped either way, so '.hp' and '$hp' both
            // become 'hp'. The string form stores the third word as written, without resolving it.
            case "add":
                if (WORD[1] == "int")
                {
                    if (WORD[2].IndexOf("$") != 0)
                    {
                        if (!I.ContainsKey(WORD[2].Substring(1)))
                            I.Add(WORD[2].Substring(1), GrabInt(WORD[3]));
                    }
                    else
                    {
                        if (!Game.I.ContainsKey(WORD[2].Substring(1)))
                            Game.I.Add(WORD[2].Substring(1), GrabInt(WORD[3]));
                    }

                    print("ADD INT: " + WORD[2] + " " + GrabInt(WORD[3]) + "  GO: " + this.gameObject.name);
                }
                else
                {
                    if (WORD[2].IndexOf("$") != 0)
                    {
                        if (!S.ContainsKey(WORD[2].Substring(1)))
                            S.Add(WORD[2].Substring(1), WORD[3]);
                    }
                    else
                    {
                        if (!Game.S.ContainsKey(WORD[2].Substring(1)))
                            Game.S.Add(WORD[2].Substring(1), WORD[3]);
                    }

                    print("ADD STRING: " + WORD[2] + " " + WORD[3]);
                }
                break;

            // 'str target a b c' joins up to three resolved words; the target is '$g' for global,
            // '.v' for this object, or 'ref.v' for another object's Vars.
            case "str":         //Soma String e Salva-la em uma Variavel $Local ou .parent
                if (WORD[1].IndexOf("$") == 0)
                    Game.S[WORD[1].Substring(1)] = GrabName(WORD[2]) + GrabName(WORD[3]) + GrabName(WORD[4]);
                else if (WORD[1].IndexOf(".") == 0) //Variavel do "it"		.meuCarro = PegarNome Nome,.nom,.var
                    S[WORD[1].Substring(1)] = GrabName(WORD[2]) + GrabName(WORD[3]) + GrabName(WORD[4]);
                else
                {
                    string[] value = WORD[1].Split("."[0]);
                    GO = GrabObject(value[0]);
                    Vars vr = GO.GetComponent<Vars>();
                    vr.S[value[1]] = GrabName(WORD[2]) + GrabName(WORD[3]) + GrabName(WORD[4]);
                }
                break;

            case "lib":
                ObjectLib[GrabInt(WORD[1])] = GrabObject(WORD[2]);
                break;

            case "SAVE":
                Game.it.SAVE();
                break;

            // Opens a menu and pauses; the routine continues after this line once no menu is open.
            case "menu":
                print(">>>>>>> MENU OPEN: " + Game.Menus.Count);
                Game.it.OpenMenu(GrabName(WORD[1]), GrabName(WORD[2]), GrabName(WORD[3]), true, GrabObject(WORD[4]));
                return "delay";

            case "close":
                int M;
                // With no argument, 0 is passed to CloseMenu.
                if (Game.isEmpty(WORD[1])) M = 0;
                else M = GrabInt(WORD[1]);
                print("CLOSE: " + this.gameObject.name + " >" + n + " " + M);
                Game.it.CloseMenu(M);
                break;

            // Takes the same words as ask but only waits for the menus to close, without reading
            // an answer.
            case "talk":
                Game.it.CreateFace(GrabObject(WORD[3]), WORD[4]);
                if (Game.isEmpty(WORD[5])) Game.it.OpenMenu("TalkMenu", GrabName(WORD[1]), GrabName(WORD[2]), true, null);
                else Game.it.OpenMenu(GrabName(WORD[5]), GrabName(WORD[1]), GrabName(WORD[2]), true, null);

                return "delay";

            case "restart":
                HeroFX.ResetHPnEP();
                Game.it.CreateHelper(Game.LastHelper, 5);
                break;

            case "worldmap":
                if(Match3.it) Match3.it.DeleteIt();
                Game.it.CloseMenu(0);
                break;

            case "helper":
                Game.it.CreateHelper(GrabObject(WORD[1]), 5);
                break;

            // 'create prefab position [parent]'; the new object becomes 'last'.
            case "create":
                Last = Instantiate(GrabObject(WORD[1]), GrabVector(WORD[2]), Quaternion.identity);
                if (!Game.isEmpty(WORD[3])) Last.transform.parent = GrabObject(WORD[3]).transform;
                break;

            // Copies the first object to the second's position, destroys the second, and can
            // parent the copy; nothing happens if either object is missing.
            case "replace":
                GameObject origem = GrabObject(WORD[1]);
                GameObject destino = GrabObject(WORD[2]);
                if (origem && destino)
                {
                    Last = Instantiate(origem, destino.transform.position, Quaternion.identity);
                    Destroy(destino);
                    if (!Game.isEmpty(WORD[3])) Last.transform.parent = GrabObject(WORD[3]).transform;
                }
                break;

            case "parent":
                GrabObject(WORD[1]).transform.parent = GrabObject(WORD[2]).transform;
                break;

            case "delete":
                // Without an object this GameObject is destroyed. A second word delays the destroy
                // by that many hundredths of a second. The routine stops in every case.
                if (Game.isEmpty(WORD[1])) Destroy(this.gameObject);
                else if (!Game.isEmpty(WORD[2])) Destroy(GrabObject(WORD[1]), GrabFloat(WORD[2]));
                else Destroy(GrabObject(WORD[1]));

                return "stop";

            case "pos+":
                // Each value is multiplied by Game.delta.
                GrabObject(WORD[1]).transform.position += new Vector3(GrabFloatD(WORD[2]), GrabFloatD(WORD[3]), GrabFloatD(WORD[4]));
                break;

            case "locPos":                    //localPos
                // Values are in hundredths: 'locPos it 100 50 0' sets (1, 0.5, 0).
                GrabObject(WORD[1]).transform.localPosition = new Vector3(GrabFloat(WORD[2]), GrabFloat(WORD[3]), GrabFloat(WORD[4]));
                break;

            case "angZ":
                // Hundredths of a degree, so 9000 gives 90; x and y rotation are set to 0.
                GrabObject(WORD[1]).transform.localEulerAngles = new Vector3(0, 0, GrabFloat(WORD[2]));
                break;

            case "quake":
                Game.QuakeStart(GrabInt(WORD[1]), GrabInt(WORD[2]));
                break;

            case "stepNum":
                // 'stepNum + 1' and the other MathAction forms change the field directly.
                stepNum = MathAction(stepNum, WORD);
                break;

            case "stepTask":
                stepTask = MathAction(stepTask, WORD);
                break;

            case "text":
                text = text + GrabName(WORD[1]) + GrabName(WORD[2]) + GrabName(WORD[3]);
                break;

            case "text2":
                text2 = text2 + GrabName(WORD[1]) + GrabName(WORD[2]) + GrabName(WORD[3]);
                break;
        }

        // Any first word that starts with '$' or contains '.' is an integer assignment through
        // MathAction: '$hp + 5' adds to the global hp and '.hp - 1' changes this object's. The
        // check also runs after commands handled above, but their names contain neither character.
        if (WORD[0].IndexOf("$") == 0) //Soma um valor em uma Variavel Local da Tablatura
        {
            txt = WORD[0].Substring(1);
            Game.I[txt] = MathAction(Game.I[txt], WORD);
        }
        else if (WORD[0].IndexOf(".") > -1) //Soma um valor em uma Variavel Local do Script
        {
            if (WORD[0].IndexOf(".") == 0) //Variavel do "it"
            {
                txt = WORD[0].Substring(1);
                I[txt] = MathAction(I[txt], WORD);
            }
            else                        //Variavel de objeto .meuCarro.cor
            {
                // 'parent.hp' resolves 'parent' with GrabObject and changes key 'hp' in that
                // object's Vars; a name that is not a GrabObject keyword resolves to this object.
                string[] value = WORD[0].Split("."[0]);
                GameObject GO = GrabObject(value[0]);
                Vars vr = GO.GetComponent<Vars>();
                vr.I[value[1]] = MathAction(vr.I[value[1]], WORD);
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Evaluates the condition of an if or ifNot line: WORD[1] picks the test and the later words
    /// are its arguments. Tests missing from the switch are tried as integer variable comparisons.
    /// </summary>
    bool IfCore(string[] WORD)  //Retorna se o IF deu TRUE ou FALSE
    {
        if (WORD[1] == null) return false;
        string txt;
        GameObject GO;
        string[] value;

        switch (WORD[1])
        {
            // Without a true held flag only the frame the button goes down counts; with it,
            // holding the button counts. mouse and button follow the same pattern through Input.
            case "key":     //if key play 0,jump 1 = Andou e Disse SIM para o menu
                if (!GrabBool(WORD[3])) return Key.GetKeyDown(Key.it.GetBUTTON(WORD[2]));
                else return Key.GetKey(Key.it.GetBUTTON(WORD[2]));

            case "mouse":     //if mouse 0 = Andou e Disse SIM para o menu
                if (!GrabBool(WORD[3])) return Input.GetMouseButtonDown(GrabInt(WORD[2]));
                else return Input.GetMouseButton(GrabInt(WORD[2]));

            case "button":     //if button fire1 = Andou e Disse SIM para o menu
                if (!GrabBool(WORD[3])) return Input.GetKeyDown(WORD[2]);
                else return Input.GetKey(WORD[2]);

            // 'if ask = Yes' reads and clears Game.Answer, so a second 'if ask' right after it
            // sees an empty answer.
            case "ask":     //if ask "N" "SIM"
                txt = Game.Answer;
                Game.Answer = string.Empty;
                return IfName(txt, WORD[2], WORD[3]);

            // Compares the variable's text with the fourth word as written; the variable forms
            // match those of GrabName.
            case "str":     //Compara uma String   if str "Nome do Carro" = $Aux    <<<< pode ser tambem um  .var
                if (WORD[2].IndexOf("$") == 0)
                    return IfName(Game.S[WORD[2].Substring(1)], WORD[3], WORD[4]);
                else if (WORD[2].IndexOf(".") == 0) //Variavel do "it"
                    return IfName(S[WORD[2].Substring(1)], WORD[3], WORD[4]);
                else                //Variavel de objeto .meuCarro.str
                {
                    value = WORD[2].Split("."[0]);
                    GO = GrabObject(value[0]);
                    Vars vr = GO.GetComponent<Vars>();
                    return IfName(vr.S[value[1]], WORD[3], WORD[4]);
                }

            // If no object is found, the switch is left and the fallback below returns false,
            // since 'tag' has neither '$' nor '.'.
            case "tag":
                GO = GrabObject(WORD[2]);
                if (GO)
                {
                    return IfName(GO.tag, WORD[3], WORD[4]);
                }
                break;

            case "gameObj":
                if (GrabObject(WORD[2]))
                {
                    Debug.Log("*************** RETURN TRUE");
                    return true;
                }
                else
                {
                    Debug.Log("*************** RETURN FALSE");
                    return false;
                }

            case "menu":        //if menu SIM   Verifica se o menu esta aberto
                if (Game.Menus.Count > 0) return true;
                else return false;

            case "currMenu":    //if currMenu null or null2
                // 'null' and '*' resolve to null, so 'if currMenu null' is true when no current
                // menu is set.
                GameObject GObj = GrabObject(WORD[2]);
                return Game.MENU == GObj;

            case "stepNum":
                return IfMath(stepNum, WORD[2], WORD[3]);

            case "stepTask":
                return IfMath(stepTask, WORD[2], WORD[3]);

            case "text":
                return IfName(text, WORD[2], WORD[3]);

            case "text2":
                return IfName(text2, WORD[2], WORD[3]);

            case "save":
                // 'if save 2' checks for the Saver key 'S2CharName'.
                txt = "S" + WORD[2];
                return Saver.HasKey(txt + "CharName");
        }

        //OUTROS
        //[0]      1    2    3
        //  if $Aux   >    2    //Compara uma Int
        //  if .var   >    2    //Compara uma Int Local
        //  if .nome.var   >    2    //Compara uma Int Local de outro GameObject

        if (WORD[1].IndexOf("$") == 0) //Compara uma Variavel Local da Tablatura
        {
            return IfMath(Game.I[WORD[1].Substring(1)], WORD[2], WORD[3]);
        }
        else if (WORD[1].IndexOf(".") > -1) //Compara uma Variavel Local do Script
        {
            if (WORD[1].IndexOf(".") == 0) //Variavel do "it"		.meuCarro = 2, .nom,.var
            {
                return IfMath(I[WORD[1].Substring(1)], WORD[2], WORD[3]);
            }
            else                        //Variavel de objeto .meuCarro.cor
            {
                // The part before the dot goes through GrabObject, where an unrecognised name
                // means this object.
                value = WORD[1].Split("."[0]);
                GO = GrabObject(value[0]);
                Vars vr = GO.GetComponent<Vars>();
                return IfMath(vr.I[value[1]], WORD[2], WORD[3]);
            }
        }
        return false;
    }


    /// <summary>
    /// Scripts hold only integers: GrabFloat reads them as hundredths (150 gives 1.5), and
    /// GrabFloatD scales them by Game.delta.
    /// </summary>
    float GrabFloat(string name) { return GrabInt(name) * 0.01f; }
    float GrabFloatD(string name) { return GrabInt(name) * Game.delta; }

    /// <summary>
    /// An empty argument gives 0, '$n' reads Game.I, '.n' this object's I, 'ref.n' another object's
    /// Vars, and any other word goes through Game.ToInt.
    /// </summary>
    int GrabInt(string name)
    {
        if (Game.isEmpty(name)) return 0;
        else if (name.IndexOf("$") == 0)//Grab the Value of a GLOBAL Var!
            return Game.I[name.Substring(1)];
        else if (name.IndexOf(".") > -1) //Grab the Value of a LOCAL Var!
        {
            if (name.IndexOf(".") == 0) //Variavel do "it"
            {
                return I[name.Substring(1)];
            }
            else                        
            {
                string[] t = name.Split("."[0]);
                GameObject GO = GrabObject(t[0]);
                Vars vr = GO.GetComponent<Vars>();
                return vr.I[t[1]];
            }
        }
        else return Game.ToInt(name);
    }

    /// <summary>
    /// 'v*r*g*b' in hundredths, so 'v*100*50*0' gives (1, 0.5, 0, 1); alpha is always 1, and any
    /// other form gives opaque black.
    /// </summary>
    Vector4 GrabColor(string name)
    {
        if (Game.isEmpty(name)) return new Vector4(0, 0, 0, 1);

        string[] split = name.Split("*"[0]);

        switch (split[0])
        {
            case "v": return new Vector4(GrabFloat(split[1]), GrabFloat(split[2]), GrabFloat(split[3]), 1);
        }

        return new Vector4(0, 0, 0, 1);
    }

    /// <summary>
    /// 'it' is this object's position and 'go*ref' the position of GrabObject(ref); any other form,
    /// or a missing object, gives the origin.
    /// </summary>
    Vector3 GrabVector(string name)
    {
        if (Game.isEmpty(name)) return Vector3.zero;

        string[] split = name.Split("*"[0]);

        switch (split[0])
        {
            case "it":
                return this.transform.position;

            case "go":
                GameObject GO = GrabObject(split[1]);
                if (GO) return GO.transform.position;
                break;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Uses the same prefixes as GrabInt but over the S tables. A word without '$' or '.' is
    /// returned as literal text, so text that contains a dot is always treated as a variable
    /// reference.
    /// </summary>
    string GrabName(string name)
    {
        if (Game.isEmpty(name)) return string.Empty;
        if (name.IndexOf("$") == 0)//Grab the Value of a GLOBAL Var!
            return Game.S[name.Substring(1)];

        else if (name.IndexOf(".") > -1) //Grab the Value of a LOCAL Var!
        {
            if (name.IndexOf(".") == 0) //Variavel do "it"
            {
                return S[name.Substring(1)];
            }
            else                        //Variavel de objeto .meuCarro.cor
            {
                string[] t = name.Split("."[0]);
                GameObject GO = GrabObject(t[0]);
                Vars vr = GO.GetComponent<Vars>();
                return vr.S[t[1]];
            }
        }
        else return name;
    }

    bool GrabBool(string name)
    {
        // Only '1', 't' and 'true' count as true; null or empty is false.
        if (name == "1" || name == "t" || name == "true") return true;
        else return false;
    }

    /// <summary>
    /// A reference is a keyword followed by an optional '!' argument, such as 'find!Door', 'lib!2'
    /// or 'obj!Box'. '*' and 'null' give null, and a word that is not a keyword gives this
    /// GameObject, so a misspelt reference acts on this object.
    /// </summary>
    GameObject GrabObject(string name)
    {
        if (name == null) return null;

        string[] way = name.Split("!"[0]);

        switch (way[0])
        {
            case "*":
            case "null":
                return null;
            case "game":
                return Game.it.gameObject;
            case "cam":
                // 'cam!hud' picks the HUD camera, and plain 'cam' the main camera.
                if (way.Length > 1 && way[1] == "hud") return HUDCam.it.gameObject;
                return Camera.main.gameObject;
            case "hero":
                return HeroFX.it.gameObject;
            case "match":
                if (Match3.it) return Match3.it.gameObject; else return null;
            case "res":
                // Resources.Load returns the asset itself, not an instance; create and replace
                // make the copies.
                GameObject gobj = Resources.Load(way[1]) as GameObject;
                if (gobj) return gobj; else return null;
            case "find":
                return GameObject.Find(way[1]);
            case "lib":
                return ObjectLib[GrabInt(way[1])];
            case "it":
                return this.gameObject;
            case "parent":
                if (this.transform.parent) return this.transform.parent.gameObject;
                return null;
            case "parent2":
                if (this.transform.parent && this.transform.parent.parent) return this.transform.parent.parent.gameObject;
                return null;
            case "child":
                if (this.transform.childCount > 0) return this.transform.GetChild(0).gameObject;
                return null;
            case "last":
                if (Last) return Last;
                return null;
            case "helper":
                if (Game.Helper) return Game.Helper;
                return null;
            case "coll":
                if (Coll) return Coll;
                return null;
            case "obj":
                // Returns the first ObjectLib entry whose name equals the argument.
                for (int i = 0; i < ObjectLib.Length; i++)
                {
                    if (ObjectLib[i].name == way[1])
                        return ObjectLib[i];
                }
                return null;
        }


        return this.gameObject;
    }

    /// <summary>
    /// Joins WORD[1] and WORD[3] into an operator key and resolves WORD[2] and WORD[4] with
    /// GrabInt. '$x = 5 + 2' gives key '=+' and 7. '$x + 3' gives '+', since a null word adds
    /// nothing, and A + 3. '$x + 2 * 3' gives '+*' and A + 6. An unmatched key such as a lone '='
    /// returns WORD[2], so '$x = 5' sets 5. Division is integer division.
    /// </summary>
    int MathAction(int A, string[] WORD)
    {
        int Mnum = GrabInt(WORD[2]);
        int B = GrabInt(WORD[4]);

        switch (WORD[1] + WORD[3])
        {
            case "=+": return Mnum + B;
            case "=-": return Mnum - B;
            case "=*": return Mnum * B;
            case "=/": return Mnum / B;
            case "+": return A + Mnum;
            case "-": return A - Mnum;
            case "*": return A * Mnum;
            case "/": return A / Mnum;
            case "+*": return A + (Mnum * B);
            case "-*": return A - (Mnum * B);
            case "+/": return A + (Mnum / B);
            case "-/": return A - (Mnum / B);
        }
        return Mnum;
    }

    /// <summary>
    /// B is the operator and B2 the right side, read by GrabInt; '=' and '==' both mean equal, and
    /// an unknown operator gives false.
    /// </summary>
    bool IfMath(int A, string B, string B2)
    {
        int Mnum = GrabInt(B2);

        switch (B)
        {
            case "=":
            case "==": return A == Mnum;
            case "<": return A < Mnum;
            case ">": return A > Mnum;
            case "<=": return A <= Mnum;
            case ">=": return A >= Mnum;
            case "!=": return A != Mnum;
        }

        return false;
    }

    /// <summary>
    /// A null left side is compared as the word 'null', so 'if text = null' holds before any text
    /// command has run. Only equality and '!=' are handled, and both are case-sensitive.
    /// </summary>
    bool IfName(string A, string B, string C)
    {
        if (A == null) A = "null";
        if (B == "=" || B == "==") return A == C;
        if (B == "!=") return A != C;

        return false;
    }

    /// <summary>
    /// Returns the index of the named routine's void line, or -1, which ScriptReader ignores.
    /// </summary>
    int Try(string name)
    {
        if (func.ContainsKey(name)) return func[name];
        else return -1;
    }

    /// <summary>
    /// Finds where a switch or ask continues. At depth 0 the first 'case' whose word equals txt
    /// wins, and so does the first 'def', so a def placed above a matching case is taken first. The
    /// matching end is taken when neither is found, and another routine's void stops the routine.
    /// The case word is compared as written.
    /// </summary>
    string CheckCase(int n, string txt)
    {
        int nivelIf = 0;
        for (int i = n + 1; i < Text.Length; i++)
        {
            if (Text[i].Word.Length > 0)
            {
                string check = Text[i].Word[0];

                if (check == "if" || check == "ifNot" || check == "switch" || check == "ask") nivelIf++;
                else
                {
                    if (check == "void") return "stop";
                    if (check == "end")
                    {
                        nivelIf--;
                        if (nivelIf < 0)
                        {
                            CurrentLine = i;
                            return "ok";
                        }
                    }

                    if (nivelIf == 0)
                    {
                        if (check == "case" && Text[i].Word[1] == txt)
                        {
                            CurrentLine = i;
                            return "ok";
                        }
                        else if (check == "def")
                        {
                            CurrentLine = i;
                            return "ok";
                        }
                    }
                }
            }
        }
        return "stop";
    }

    /// <summary>
    /// The words of one parsed script line, in order, with the comment removed.
    /// </summary>
    public class Codes
    {
        public string[] Word;
    }
    /// <summary>
    /// Adds the variable or overwrites it if it already exists.
    /// </summary>
    public void SetIVar(string _name, int _num)
    {
        if (!I.ContainsKey(_name))
            I.Add(_name, _num);
        else
            I[_name] = _num;
    }
    /// <summary>
    /// A missing variable reads as 0, just like a stored 0.
    /// </summary>
    public int GetIVar(string _name)
    {
        if (I.ContainsKey(_name))
            return I[_name];
        else
            return 0;
    }
}
