/*
 * Declares an empty public model class with no members.
 */
namespace DraraRio.Domain.Model
{
    public class JsonContent
    {
    }
}
