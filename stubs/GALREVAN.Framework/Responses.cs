// Stand-in for GALREVAN.Framework's response envelope.
namespace GALREVAN.Framework.ApiUtils.Responses;

public class ResponseObject<T>
{
    public T? Data { get; set; }
}

public class ResponseList<T>
{
    public List<T>? Data { get; set; }
}
