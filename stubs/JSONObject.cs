// Stand-in for the JSONObject library type: empty, since the game only names it as a parameter type.
public class JSONObject
{
}
