/// <summary>
/// people struct: the saved record of one citizen, rebuilt by the tasks and stored under
/// peopleInfo/person{personId}.
/// </summary>
[System.Serializable]
public struct People
{
    public bool working;
    public bool startedWorking;
    /// <summary>
    /// Tile coordinates of the person, shown by the side menu as x|y.
    /// </summary>
    public int peoplexPos;
    public int peopleyPos;
    /// <summary>
    /// Index into Main.ButtonTaskNames; the side menu shows 0 as idle.
    /// </summary>
    public int taskNumber;
    public int newTileType;
    public int rotation;
    public int newTileBuild;
    public int info;
    public int personId;
    public int nextTilexPos;
    public int nextTileyPos;
    public int itemType;
    public int itemAmount;
    public string name;
    public bool male;

    /// <summary>
    /// Both lists are shared by all People values and hold eight names each; SetRandomPeopleName
    /// picks from one of them by the male flag.
    /// </summary>
    private static readonly string[] maleNames = { "Adam", "Ben", "Carl", "David", "Emil", "Felix", "Hugo", "Jonas" };
    private static readonly string[] femaleNames = { "Anna", "Clara", "Emma", "Hanna", "Lea", "Mia", "Nora", "Sofia" };

    public People(bool working, bool startedWorking, int peoplexPos, int peopleyPos, int taskNumber, int newTileType, int rotation, int newTileBuild, int info, int personId, int nextTilexPos, int nextTileyPos, int itemType, int itemAmount, string name, bool male)
    {
        this.working = working;
        this.startedWorking = startedWorking;
        this.peoplexPos = peoplexPos;
        this.peopleyPos = peopleyPos;
        this.taskNumber = taskNumber;
        this.newTileType = newTileType;
        this.rotation = rotation;
        this.newTileBuild = newTileBuild;
        this.info = info;
        this.personId = personId;
        this.nextTilexPos = nextTilexPos;
        this.nextTileyPos = nextTileyPos;
        this.itemType = itemType;
        this.itemAmount = itemAmount;
        this.name = name;
        this.male = male;
    }

    /// <summary>
    /// Passes each of the sixteen fields to the constructor, giving a separate value with the same
    /// contents; the name string is the same instance in both.
    /// </summary>
    public static People GetPeopleCopy(People people)
    {
        return new People(people.working, people.startedWorking, people.peoplexPos, people.peopleyPos, people.taskNumber, people.newTileType, people.rotation, people.newTileBuild, people.info, people.personId, people.nextTilexPos, people.nextTileyPos, people.itemType, people.itemAmount, people.name, people.male);
    }

    //picks a name that fits the person's gender
    public void SetRandomPeopleName()
    {
        string[] names = male ? maleNames : femaleNames;
        // Random.Range with int arguments leaves out the upper bound, so the index runs from 0 to
        // names.Length - 1, that is 0 to 7 for these eight-name lists.
        name = names[UnityEngine.Random.Range(0, names.Length)];
    }
}
