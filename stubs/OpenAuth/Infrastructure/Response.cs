// Stand-in for the permission library's Infrastructure.Response (no registry serves the library):
// the result envelope the controllers fill with Code and Message (and Result).
namespace Infrastructure
{
    public class Response
    {
        /// <summary>200 unless a caller sets another code.</summary>
        public int Code { get; set; }

        public string Message { get; set; }

        public Response()
        {
            Code = 200;
            Message = "操作成功";
        }
    }

    public class Response<T> : Response
    {
        public T Result { get; set; }
    }
}
