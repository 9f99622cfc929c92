using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// None (-1) lies outside both ranges. Server codes sit strictly between EXTERNAL_ERROR_BEGIN and
/// EXTERNAL_ERROR_END, and client codes sit between the INTERAL markers; add new codes inside the
/// right pair.
/// </summary>
public enum RequestErrorCode
{
    None = -1,

    // External Error Begin 服务器返回的错误.
    EXTERNAL_ERROR_BEGIN = 0,

    /// <summary>
    /// Numbers are implicit: FatalError is 1, InvalidReceipt 26 and EXTERNAL_ERROR_END 27;
    /// inserting a member renumbers everything after it.
    /// </summary>
    FatalError,                     // 预留服务器返回协议数据完全不正确
    BadRequest,                     // [ERR-100] 错误的REQUEST
    ServerError,                    // [500] 服务器错误，这不是User的错误，需要retry.
    ServerInternalError,            // [ERR-102] Internal Server error. 类似ServerError，这不是User的错误，需要retry.
    ServerTimeOut,                  // [504] Gateway Timeout， User网络出了问题，需要retry.
    RequestTimeOut,                 // [ERR-101] CLIENT端操作超时. unknown

    // 表明保存数据出错了，需要弹出提示重启。
    NotFound,                       // [ERR-152] 找不到指定的profile

    ParseJSONFailed,                // 预留
    EncodingMismatached,            // 客户端回到登录界面
    InvalidCookie,                  // cookie问题，真的需要retry吗？
    InvalidRespondData,             // 预留
    StashboardNotReachable,         // 预留
    StashboardServerNotAvailable,   // 预留
    StashboardStatusReset,          // 预留
    ConditionalRequestFailed,       // 预留
    Conflict,                       // 预留
    ClientError,                    // 预留
    NonConclusive,                  // 预留
    NotModified,                    // 预留
    Unknown,                        // 预留

    InvalidUserNameOrPassword,      // 预留
    InvalidUserId,                  // 预留
    AuthenticateLoginFailed,        // [ERR-126] 预留
    LoginRequired,                  // [ERR-167] 回到登录界面
    ActivePlayerChanged,            // 预留
    InvalidReceipt,                 // [ERR-181] Receipt验证未通过
    EXTERNAL_ERROR_END,

    // Internal Error
    INTERAL_ERROR_BEGIN,
    /// <summary>
    /// Internal codes run from LoginExpired (29) to CannotSendRequest (31), between markers 28 and
    /// 32.
    /// </summary>
    LoginExpired,                   // Execute时发现request login.retryCount已大于0。
                                    // 并触发relogin，relogin过程中，队列暂停，后续的请求都
                                    // 会依次带着login.retryCount==1的信息，被Queue直接打开。
                                    // relogin完毕后会返回login.retryCount==0的消息。Queue继续Execute

    RequestQueueReset,              // Queue在Execute时，既没有脏数据也没有config的变化，报警告。
    CannotSendRequest,              // 通过CanSendRequest判断出，没达到最低movementCount数量(经过多少次Update)

    INTERAL_ERROR_END
}
/// <summary>
/// Used through Flags&lt;RESTRequestFlags&gt;; with None 0 and Connected 1, any further member
/// tested as a mask needs its own bit, such as 2.
/// </summary>
public enum RESTRequestFlags
{
    None = 0,
    Connected = 1,
}
public enum RequestHeaderFlags
{
    XmlHttp = 0,            // false:Better parsing of big strings from user. if true:Request with extra server side parsing.
    SafeJsonArray,          // false:将服务器返回的Root Array包装成{ "" : -> root-array-is-cached-at-key-empty-string }
                            // true : root-array和Root Dictionary做同样的处理。
}
public enum RequestParameterType
{
    Json = 0,
    Form = 1,

    DEFAULT = Json
}
/// <summary>
/// DEFAULT is POST (1), but a field left uninitialised is 0, which is GET.
/// </summary>
public enum RequestMode
{
    GET = 0,
    POST = 1,
    PUT = 2,
    DELETE = 3,

    DEFAULT = POST
}

public enum RequestEncodingMode
{
    None = 0,
    Sha256,

    DEFAULT = None
}
public enum RequestPostprocess
{
    Retry = 0,  //重做。一般出现是队列发现问题，移到脏数据队尾。
    ReLogin = 1,        //重新登录。
    UnBlock = 2,        //解除阻塞。一般的策略是并行请求调用初始请求的callback以代替并行发请求                  
}

public delegate void OnDismissedHandler(IRequest request, Flags postprocess);

/// <summary>
/// Pending is -1, before Started (0); the steps then count up to Completed (6), so inserting a step
/// renumbers Completed.
/// </summary>
public enum ReqeustState
{
    // 外部操作 Queue把Request推进队列的操作
    Pending = -1,

    //协程调试 Request内部逻辑发生变化
    Started = 0,
    Preprocessing,
    SettingParameters,
    WaitingWWWResponse,
    HandlingResult,
    ExecutingCallbacks,

    //非正常逻辑  Redirect和Quality主要由外部控制
    Completed
}

public enum RequestCondition
{
    Connected,
    Login
}
/// <summary>
/// DEFAULT is SlientAll (2), while the zero value is Verbose.
/// </summary>
public enum RequestErrorFeedback
{
    Verbose,
    SilentCommon,
    SlientAll,
    DEFAULT = SlientAll
}
/// <summary>
/// DEFAULT is Immediately (1), while the zero value is WaitForWWWResponse.
/// </summary>
public enum RequestHandleOnTerminated
{
    WaitForWWWResponse,     //默认情况，注册两批Callback在OnCompleted和OnFailed/OnCanceled上。
    Immediately,            //对请求调用OnCompleteCallbackImmediately，在中断时调用对应中断Callback。

    DEFAULT = Immediately
}

public interface IRequest
{
    //请求发出的时机是执行完OnCompleted，OnFailed或是OnCancled后，回调中进行生命周期操作。
    //Request是injectable的，PendingManagedCallback会在后处理阶段的PendingUpdate中生成，后处理阶段的PendingUpdate还会对请求的生命周期作出判断和处理，一旦数据发生了改变（包括这个请求的Retry），会强行将请求在没执行之前取消，并重配。
    event OnDismissedHandler OnDismissed;

    RequestResult Result { get; }
    Dictionary<string, string> ResponseHeader { get; } 
    Dictionary<string, object> ResponseBody { get; }

    //主要应用在需要阻塞请求操作的时候
    bool BlockRequest { get; set; }
    Flags Condition { get; }

    //用于给Request注入后续的处理Request。
    // 例如：请求如果需要验证登录才能进行，带上定义的登录Request.
    List<IRequest> PostConditionalRequests { get; }
    
    void PendingUpdate();
    bool IsReady();
    bool CanSendRequest();
    void Update();
    IEnumerator SendRequest();
    void ExecuteCallbacks(RequestResult result, RequestErrorCode errorCode);
}
