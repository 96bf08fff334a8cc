/*
 * Declares the managed view of a native COM licensing component and the contracts the rest of the
 * program uses to read license state. FLEX_ERROR puts every status into one 16-bit enum: zero for
 * success, negative codes for errors reported by the license library, and a few positive codes
 * appended after them. ILicense is bound to the native object through its GUID and dispatch IDs.
 * Its methods pass strings as BSTRs and return int values, and ValidateLicense returns a
 * FLEX_ERROR through an out parameter. IRTATLicenseManager and IWBLicenseManager are plain managed
 * interfaces that expose license state as flags and report errors as FLEX_ERROR values through out
 * parameters.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace EVRALIX.Licensing
{
    /// <summary>
    /// The underlying type is short, so every member must fit in -32768..32767. When a FLEX_ERROR
    /// crosses the COM boundary, as in ValidateLicense, it travels as a 16-bit integer, so changing
    /// the base type changes that native layout. Each member's DisplayValue attribute holds the
    /// human-readable text for its code.
    /// </summary>
    public enum FLEX_ERROR : short
    {
        /// <summary>
        /// Zero is the success value. Members below zero are library error codes, and the members
        /// above zero at the end of the enum are additional statuses, not successes.
        /// </summary>
        [EVRALIX.Enums.DisplayValue("The was no error.")]
        LM_NOERROR = 0,
        [EVRALIX.Enums.DisplayValue("Can't find license file")]
        LM_NOCONFFILE = -1,
        [EVRALIX.Enums.DisplayValue("License file corrupted")]
        LM_BADFILE = -2,
        [EVRALIX.Enums.DisplayValue("Cannot connect to a license server")]
        LM_NOSERVER = -3,
        [EVRALIX.Enums.DisplayValue("Maximum number of users reached")]
        LM_MAXUSERS = -4,
        [EVRALIX.Enums.DisplayValue("No such feature exists")]
        LM_NOFEATURE = -5,
        [EVRALIX.Enums.DisplayValue("No TCP/IP service \"FLEXlm\"")]
        LM_NOSERVICE = -6,
        [EVRALIX.Enums.DisplayValue("No socket to talk to server on")]
        LM_NOSOCKET = -7,
        [EVRALIX.Enums.DisplayValue("Bad encryption code")]
        LM_BADCODE = -8,
        [EVRALIX.Enums.DisplayValue("Hostid doesn't match license")]
        LM_NOTTHISHOST = -9,
        [EVRALIX.Enums.DisplayValue("Software Expired")]
        LM_LONGGONE = -10,
        [EVRALIX.Enums.DisplayValue("Bad date in license file")]
        LM_BADDATE = -11,
        [EVRALIX.Enums.DisplayValue("Bad return from server")]
        LM_BADCOMM = -12,
        [EVRALIX.Enums.DisplayValue("No servers specified in license file")]
        LM_NO_SERVER_IN_FILE = -13,
        [EVRALIX.Enums.DisplayValue("Bad SERVER hostname in license file")]
        LM_BADHOST = -14,
        [EVRALIX.Enums.DisplayValue("Cannot connect to server")]
        LM_CANTCONNECT = -15,
        [EVRALIX.Enums.DisplayValue("Cannot read from server")]
        LM_CANTREAD = -16,
        [EVRALIX.Enums.DisplayValue("Cannot write to server")]
        LM_CANTWRITE = -17,
        [EVRALIX.Enums.DisplayValue("Server does not support this feature")]
        LM_NOSERVSUPP = -18,
        [EVRALIX.Enums.DisplayValue("Error in select system call")]
        LM_SELECTERR = -19,
        [EVRALIX.Enums.DisplayValue("Application server \"busy\" (connecting)")]
        LM_SERVBUSY = -20,
        [EVRALIX.Enums.DisplayValue("Config file doesn't support this version")]
        LM_OLDVER = -21,
        [EVRALIX.Enums.DisplayValue("Feature checkin failed at daemon end")]
        LM_CHECKINBAD = -22,
        [EVRALIX.Enums.DisplayValue("Server busy/new server connecting")]
        LM_BUSYNEWSERV = -23,
        [EVRALIX.Enums.DisplayValue("Users already in queue for this feature")]
        LM_USERSQUEUED = -24,
        [EVRALIX.Enums.DisplayValue("Version not supported at server end")]
        LM_SERVLONGGONE = -25,
        [EVRALIX.Enums.DisplayValue("Request for more licenses than supported")]
        LM_TOOMANY = -26,
        [EVRALIX.Enums.DisplayValue("Cannot read /dev/kmem")]
        LM_CANTREADKMEM = -27,
        [EVRALIX.Enums.DisplayValue("Cannot read /vmunix")]
        LM_CANTREADVMUNIX = -28,
        [EVRALIX.Enums.DisplayValue("Cannot find ethernet device")]
        LM_CANTFINDETHER = -29,
        [EVRALIX.Enums.DisplayValue("Cannot read license file")]
        LM_NOREADLIC = -30,
        [EVRALIX.Enums.DisplayValue("Start date for feature not reached")]
        LM_TOOEARLY = -31,
        [EVRALIX.Enums.DisplayValue("No such attr for lm_set_attr/ls_get_attr")]
        LM_NOSUCHATTR = -32,
        [EVRALIX.Enums.DisplayValue("Bad encryption handshake with server")]
        LM_BADHANDSHAKE = -33,
        [EVRALIX.Enums.DisplayValue("Clock difference too large between client/server")]
        LM_CLOCKBAD = -34,
        [EVRALIX.Enums.DisplayValue("We are in the queue for this feature")]
        LM_FEATQUEUE = -35,
        [EVRALIX.Enums.DisplayValue("Feature database corrupted in daemon")]
        LM_FEATCORRUPT = -36,
        [EVRALIX.Enums.DisplayValue("dup_select mismatch for this feature")]
        LM_BADFEATPARAM = -37,
        [EVRALIX.Enums.DisplayValue("User/host on EXCLUDE list for feature")]
        LM_FEATEXCLUDE = -38,
        [EVRALIX.Enums.DisplayValue("User/host not in INCLUDE list for feature")]
        LM_FEATNOTINCLUDE = -39,
        [EVRALIX.Enums.DisplayValue("Cannot allocate dynamic memory")]
        LM_CANTMALLOC = -40,
        [EVRALIX.Enums.DisplayValue("Feature never checked out (lm_status())")]
        LM_NEVERCHECKOUT = -41,
        [EVRALIX.Enums.DisplayValue("Invalid parameter")]
        LM_BADPARAM = -42,
        [EVRALIX.Enums.DisplayValue("No FLEXlm key data")]
        LM_NOKEYDATA = -43,
        [EVRALIX.Enums.DisplayValue("Invalid FLEXlm key data")]
        LM_BADKEYDATA = -44,
        [EVRALIX.Enums.DisplayValue("FLEXlm function not available")]
        LM_FUNCNOTAVAIL = -45,
        [EVRALIX.Enums.DisplayValue("FLEXlm software is demonstration version")]
        LM_DEMOKIT = -46,
        [EVRALIX.Enums.DisplayValue("Clock check not available in daemon")]
        LM_NOCLOCKCHECK = -47,
        [EVRALIX.Enums.DisplayValue("FLEXlm platform not enabled")]
        LM_BADPLATFORM = -48,
        [EVRALIX.Enums.DisplayValue("Date too late for binary format")]
        LM_DATE_TOOBIG = -49,
        [EVRALIX.Enums.DisplayValue("FLEXlm key data has expired")]
        LM_EXPIREDKEYS = -50,
        [EVRALIX.Enums.DisplayValue("FLEXlm not initialized")]
        LM_NOFLEXLMINIT = -51,
        [EVRALIX.Enums.DisplayValue("Server did not respond to message")]
        LM_NOSERVRESP = -52,
        [EVRALIX.Enums.DisplayValue("Request rejected by vendor-defined filter")]
        LM_CHECKOUTFILTERED = -53,
        [EVRALIX.Enums.DisplayValue("No FEATURESET line present in license file")]
        LM_NOFEATSET = -54,
        [EVRALIX.Enums.DisplayValue("Incorrect FEATURESET line in license file")]
        LM_BADFEATSET = -55,
        [EVRALIX.Enums.DisplayValue("Cannot compute FEATURESET line")]
        LM_CANTCOMPUTEFEATSET = -56,
        [EVRALIX.Enums.DisplayValue("socket() call failed")]
        LM_SOCKETFAIL = -57,
        [EVRALIX.Enums.DisplayValue("setsockopt() failed")]
        LM_SETSOCKFAIL = -58,
        [EVRALIX.Enums.DisplayValue("message checksum failure")]
        LM_BADCHECKSUM = -59,
        [EVRALIX.Enums.DisplayValue("server message checksum failure")]
        LM_SERVBADCHECKSUM = -60,
        [EVRALIX.Enums.DisplayValue("Cannot read license file from server")]
        LM_SERVNOREADLIC = -61,
        [EVRALIX.Enums.DisplayValue("Network software (tcp/ip) not available")]
        LM_NONETWORK = -62,
        [EVRALIX.Enums.DisplayValue("Not a license administrator")]
        LM_NOTLICADMIN = -63,
        [EVRALIX.Enums.DisplayValue("lmremove request too soon")]
        LM_REMOVETOOSOON = -64,
        [EVRALIX.Enums.DisplayValue("Bad VENDORCODE struct passed to lm_init()")]
        LM_BADVENDORDATA = -65,
        [EVRALIX.Enums.DisplayValue("FLEXlm include file/library mismatch")]
        LM_LIBRARYMISMATCH = -66,
        [EVRALIX.Enums.DisplayValue("No licenses to borrow")]
        LM_NONETOBORROW = -67,
        [EVRALIX.Enums.DisplayValue("License BORROW support not enabled")]
        LM_NOBORROWSUPP = -68,
        [EVRALIX.Enums.DisplayValue("FLOAT_OK can't run standalone on SERVER")]
        LM_NOTONSERVER = -69,
        [EVRALIX.Enums.DisplayValue("Meter already being updated for another counter")]
        LM_BORROWLOCKED = -70,
        [EVRALIX.Enums.DisplayValue("Invalid TZ environment variable")]
        LM_BAD_TZ = -71,
        [EVRALIX.Enums.DisplayValue("\"Old - style\" vendor keys (3-word)")]
        LM_OLDVENDORDATA = -72,
        [EVRALIX.Enums.DisplayValue("Local checkout filter requested request")]
        LM_LOCALFILTER = -73,
        [EVRALIX.Enums.DisplayValue("")]
        LM_ENDPATH = -74,
        [EVRALIX.Enums.DisplayValue("VMS SYS$SETIMR call failed")]
        LM_VMS_SETIMR_FAILED = -75,
        [EVRALIX.Enums.DisplayValue("Internal FLEXlm error -- Please report")]
        LM_INTERNAL_ERROR = -76,
        [EVRALIX.Enums.DisplayValue("Version number must be string of dec float")]
        LM_BAD_VERSION = -77,
        [EVRALIX.Enums.DisplayValue("FLEXadmin API functions not available")]
        LM_NOADMINAPI = -78,
        [EVRALIX.Enums.DisplayValue("FLEXlm internal error = -79")]
        LM_NOFILEOPS = -79,
        [EVRALIX.Enums.DisplayValue("FLEXlm internal error = -80")]
        LM_NODATAFILE = -80,
        [EVRALIX.Enums.DisplayValue("FLEXlm internal error = -81")]
        LM_NOFILEVSEND = -81,
        [EVRALIX.Enums.DisplayValue("Invalid PACKAGE line in license file")]
        LM_BADPKG = -82,
        [EVRALIX.Enums.DisplayValue("Server FLEXlm version older than client's")]
        LM_SERVOLDVER = -83,
        [EVRALIX.Enums.DisplayValue("Incorrect number of USERS/HOSTS INCLUDED in options file -- see server log")]
        LM_USER_BASED = -84,
        [EVRALIX.Enums.DisplayValue("Server doesn't support this request")]
        LM_NOSERVCAP = -85,
        [EVRALIX.Enums.DisplayValue("This license object already in use (Java only)")]
        LM_OBJECTUSED = -86,
        [EVRALIX.Enums.DisplayValue("Checkout exceeds MAX specified in options file")]
        LM_MAXLIMIT = -87,
        [EVRALIX.Enums.DisplayValue("System clock has been set back")]
        LM_BADSYSDATE = -88,
        [EVRALIX.Enums.DisplayValue("This platform not authorized by license")]
        LM_PLATNOTLIC = -89,
        [EVRALIX.Enums.DisplayValue("Future license file format or misspelling in license file")]
        LM_FUTURE_FILE = -90,
        [EVRALIX.Enums.DisplayValue("ENCRYPTION_SEEDs are non - unique")]
        LM_DEFAULT_SEEDS = -91,
        [EVRALIX.Enums.DisplayValue("Server removed during reread, or server hostid mismatch with license")]
        LM_SERVER_REMOVED = -92,
        [EVRALIX.Enums.DisplayValue("This feature is available in a different license pool")]
        LM_POOL = -93,
        [EVRALIX.Enums.DisplayValue("Attempt to generate license with incompatible attributes")]
        LM_LGEN_VER = -94,
        [EVRALIX.Enums.DisplayValue("Network connect to THIS_HOST failed")]
        LM_NOT_THIS_HOST = -95,
        [EVRALIX.Enums.DisplayValue("Server node is down or not responding")]
        LM_HOSTDOWN = -96,
        [EVRALIX.Enums.DisplayValue("The desired vendor daemon is down")]
        LM_VENDOR_DOWN = -97,
        [EVRALIX.Enums.DisplayValue("The FEATURE line can't be converted to decimal format")]
        LM_CANT_DECIMAL = -98,
        [EVRALIX.Enums.DisplayValue("The decimal format license is typed incorrectly")]
        LM_BADDECFILE = -99,
        [EVRALIX.Enums.DisplayValue("Cannot remove a lingering license")]
        LM_REMOVE_LINGER = -100,
        [EVRALIX.Enums.DisplayValue("All licenses are reserved for others")]
        LM_RESVFOROTHERS = -101,
        [EVRALIX.Enums.DisplayValue("A FLEXid borrow error occurred")]
        LM_BORROW_ERROR = -102,
        [EVRALIX.Enums.DisplayValue("Terminal Server remote client not allowed")]
        LM_TSOK_ERR = -103,
        [EVRALIX.Enums.DisplayValue("Cannot borrow that long")]
        LM_BORROW_TOOLONG = -104,
        [EVRALIX.Enums.DisplayValue("Feature already returned to server")]
        LM_UNBORROWED_ALREADY = -105,
        [EVRALIX.Enums.DisplayValue("License server out of network connections")]
        LM_SERVER_MAXED_OUT = -106,
        [EVRALIX.Enums.DisplayValue("Can't borrow a PACKAGE component")]
        LM_NOBORROWCOMP = -107,
        [EVRALIX.Enums.DisplayValue("Licenses all borrowed or meter empty")]
        LM_BORROW_METEREMPTY = -108,
        [EVRALIX.Enums.DisplayValue("No Borrow Meter Found")]
        LM_NOBORROWMETER = -109,
        [EVRALIX.Enums.DisplayValue("Dongle not attached, or can't read dongle")]
        LM_NODONGLE = -110,
        [EVRALIX.Enums.DisplayValue("lmgr.res, Windows Resource file, not linked")]
        LM_NORESLINK = -111,
        [EVRALIX.Enums.DisplayValue("Missing Dongle Driver")]
        LM_NODONGLEDRIVER = -112,
        [EVRALIX.Enums.DisplayValue("2 FLEXlock checkouts attempted")]
        LM_FLEXLOCK2CKOUT = -113,
        [EVRALIX.Enums.DisplayValue("SIGN= -attribute required, but missing from license")]
        LM_SIGN_REQ = -114,
        [EVRALIX.Enums.DisplayValue("Error in Public Key package")]
        LM_PUBKEY_ERR = -115,
        [EVRALIX.Enums.DisplayValue("TRL not supported for this platform")]
        LM_NOTRLSUPPORT = -116,
        /// <summary>
        /// Shares -116 with LM_NOTRLSUPPORT. Both names yield the same value, so converting -116
        /// back to a name (ToString, Enum.GetName) cannot tell them apart. A switch also cannot
        /// list both as separate case labels, so which display text comes out for -116 depends on
        /// how the lookup resolves the duplicate.
        /// </summary>
        [EVRALIX.Enums.DisplayValue("CRO not supported for this platform")]
        LM_NOCROSUPPORT = -116,
        [EVRALIX.Enums.DisplayValue("BORROW failed")]
        LM_BORROW_LINGER_ERR = -117,
        [EVRALIX.Enums.DisplayValue("BORROW period has expired")]
        LM_BORROW_EXPIRED = -118,
        [EVRALIX.Enums.DisplayValue("lmdown and lmreread must be run on license server node")]
        LM_MUST_BE_LOCAL = -119,
        [EVRALIX.Enums.DisplayValue("Cannot lmdown the server when licenses are borrowed")]
        LM_BORROW_DOWN = -120,
        [EVRALIX.Enums.DisplayValue("FLOAT_OK license must have exactly one dongle hostid")]
        LM_FLOATOK_ONEHOSTID = -121,
        [EVRALIX.Enums.DisplayValue("Unable to delete local borrow info")]
        LM_BORROW_DELETE_ERR = -122,
        [EVRALIX.Enums.DisplayValue("Support for returning a borrowed license early is not enabled")]
        LM_BORROW_RETURN_EARLY_ERR = -123,
        [EVRALIX.Enums.DisplayValue("Error returning borrowed license on server")]
        LM_BORROW_RETURN_SERVER_ERR = -124,
        [EVRALIX.Enums.DisplayValue("Error when trying to just checkout a PACKAGE(BUNDLE)")]
        LM_CANT_CHECKOUT_JUST_PACKAGE = -125,
        [EVRALIX.Enums.DisplayValue("Composite Hostid not initialized")]
        LM_COMPOSITEID_INIT_ERR = -126,
        [EVRALIX.Enums.DisplayValue("An item needed for Composite Hostid missing or invalid")]
        LM_COMPOSITEID_ITEM_ERR = -127,
        [EVRALIX.Enums.DisplayValue("Error, borrowed license doesn't match any known server license.")]
        LM_BORROW_MATCH_ERR = -128,
        [EVRALIX.Enums.DisplayValue("A null pointer was detected. @ref FLEX_ERROR")]
        LM_NULLPOINTER = -129,
        [EVRALIX.Enums.DisplayValue("A bad handle was used. @ref FLEX_ERROR")]
        LM_BADHANDLE = -130,
        [EVRALIX.Enums.DisplayValue("An emptstring was detected. @ref FLEX_ERROR")]
        LM_EMPTYSTRING = -131,
        [EVRALIX.Enums.DisplayValue("Tried to asscess memory that we shouldn't have. @ref FLEX_ERROR")]
        LM_BADMEMORYACCESS = -132,
        [EVRALIX.Enums.DisplayValue("Operation is not supported yet. @ref FLEX_ERROR")]
        LM_NOTSUPPORTED = -133,
        [EVRALIX.Enums.DisplayValue("The job handle was NULL. @ref FLEX_ERROR")]
        LM_NULLJOBHANDLE = -134,
        [EVRALIX.Enums.DisplayValue("Error enabling event log")]
        LM_EVENTLOG_INIT_ERR = -135,
        [EVRALIX.Enums.DisplayValue("Event logging is disabled")]
        LM_EVENTLOG_DISABLED = -136,
        [EVRALIX.Enums.DisplayValue("Error writing to event log")]
        LM_EVENTLOG_WRITE_ERR = -137,
        [EVRALIX.Enums.DisplayValue("Internal error. An invalid array index was used.")]
        LM_BADINDEX = -138,
        [EVRALIX.Enums.DisplayValue("a timeout has occured")]
        LM_TIMEOUT = -139,
        [EVRALIX.Enums.DisplayValue("A bad command was found in a message")]
        LM_BADCOMMAND = -140,
        [EVRALIX.Enums.DisplayValue("Error writing to socket.  Peer has closed socket")]
        LM_SOCKET_BROKEN_PIPE = -141,
        [EVRALIX.Enums.DisplayValue("Attempting to generate version specific license tied to a single hostid, which is composite.")]
        LM_INVALID_SIGNATURE = -142,
        [EVRALIX.Enums.DisplayValue("Version specific signatures are not supported for uncounted licenses.")]
        LM_UNCOUNTED_NOT_SUPPORTED = -143,
        [EVRALIX.Enums.DisplayValue("License template contains redundant signature specifiers.")]
        LM_REDUNDANT_SIGNATURES = -144,
        [EVRALIX.Enums.DisplayValue("Bad V71_LK signature.")]
        LM_BADCODE_V71_LK = -145,
        [EVRALIX.Enums.DisplayValue("Bad V71_SIGN signature")]
        LM_BADCODE_V71_SIGN = -146,
        [EVRALIX.Enums.DisplayValue("Bad V80_LK signature")]
        LM_BADCODE_V80_LK = -147,
        [EVRALIX.Enums.DisplayValue("Bad V80_SIGN signature")]
        LM_BADCODE_V80_SIGN = -148,
        [EVRALIX.Enums.DisplayValue("Bad V81_LK signature")]
        LM_BADCODE_V81_LK = -149,
        [EVRALIX.Enums.DisplayValue("Bad V81_SIGN signature")]
        LM_BADCODE_V81_SIGN = -150,
        [EVRALIX.Enums.DisplayValue("Bad V81_SIGN2 signature")]
        LM_BADCODE_V81_SIGN2 = -151,
        [EVRALIX.Enums.DisplayValue("Bad V84_LK signature")]
        LM_BADCODE_V84_LK = -152,
        [EVRALIX.Enums.DisplayValue("Bad V84_SIGN signature")]
        LM_BADCODE_V84_SIGN = -153,
        [EVRALIX.Enums.DisplayValue("Bad V84_SIGN2 signature")]
        LM_BADCODE_V84_SIGN2 = -154,
        [EVRALIX.Enums.DisplayValue("License key required but missing from the license certificate.")]
        LM_LK_REQ = -155,
        [EVRALIX.Enums.DisplayValue("Bad AUTH={} signature")]
        LM_BADAUTH = -156,
        [EVRALIX.Enums.DisplayValue("TS record invalid")]
        LM_REPAIR_NEEDED = -157,
        [EVRALIX.Enums.DisplayValue("")]
        LM_TS_OPEN = -158,
        [EVRALIX.Enums.DisplayValue("Invalid Fulfillment record")]
        LM_BAD_FULFILLMENT = -159,
        [EVRALIX.Enums.DisplayValue("Invalid activation request received")]
        LM_BAD_ACTREQ = -160,
        [EVRALIX.Enums.DisplayValue("Invalid activation request received")]
        LM_TS_NO_FULFILL_MATCH = -161,
        [EVRALIX.Enums.DisplayValue("Invalid activation response received")]
        LM_BAD_ACT_RESP = -162,
        [EVRALIX.Enums.DisplayValue("Can't return the fulfillment")]
        LM_CANTRETURN = -163,
        [EVRALIX.Enums.DisplayValue("Return would exceed max count(s)")]
        LM_RETURNEXCEEDSMAX = -164,
        [EVRALIX.Enums.DisplayValue("Return would exceed max count(s)")]
        LM_NO_REPAIRS_LEFT = -165,
        [EVRALIX.Enums.DisplayValue("Specified operation is not allowed")]
        LM_NOT_ALLOWED = -166,
        [EVRALIX.Enums.DisplayValue("User/host on EXCLUDE list for entitlement")]
        LM_ENTLEXCLUDE = -167,
        [EVRALIX.Enums.DisplayValue("User/host not in INCLUDE list for entitlement")]
        LM_ENTLNOTINCLUDE = -168,
        [EVRALIX.Enums.DisplayValue("Activation error")]
        LM_ACTIVATION = -169,
        [EVRALIX.Enums.DisplayValue("Invalid date format in trusted storage")]
        LM_TS_BADDATE = -170,
        [EVRALIX.Enums.DisplayValue("Encryption failed")]
        LM_ENCRYPTION_FAILED = -171,
        [EVRALIX.Enums.DisplayValue("Encryption failed")]
        LM_DECRYPTION_FAILED = -172,
        [EVRALIX.Enums.DisplayValue("Bad filter context")]
        LM_BADCONTEXT = -173,
        [EVRALIX.Enums.DisplayValue("SUPERSEDE and SUPERSEDE_SIGN can't be used at the same time")]
        LM_SUPERSEDE_CONFLICT = -174,
        [EVRALIX.Enums.DisplayValue("Invalid SUPERSEDE_SIGN syntax")]
        LM_INVALID_SUPERSEDE_SIGN = -175,
        [EVRALIX.Enums.DisplayValue("SUPERSEDE_SIGN does not contain any license signature")]
        LM_SUPERSEDE_SIGN_EMPTYSTRING = -176,
        [EVRALIX.Enums.DisplayValue("ONE_TS_OK is not supported in this Windows Platform.")]
        LM_ONE_TSOK_PLATFORM_ERR = -177,
        [EVRALIX.Enums.DisplayValue("Failed to create or reopen the mutex. Terminal Server Remote Client checkout not allowed.")]
        LM_ONE_TSOK_MTX_ERR = -178,
        [EVRALIX.Enums.DisplayValue("Only One Terminal Server Remote Client checkout is allowed for this feature.")]
        LM_ONE_TSOK_ERR = -179,
        [EVRALIX.Enums.DisplayValue("Internal Error - 180. Please report to Acresso Software Inc.")]
        LM_SSIDNULL = -180,
        [EVRALIX.Enums.DisplayValue("Internal Error - 181. Please report to Acresso Software Inc.")]
        LM_SMTXNOTREL = -181,
        [EVRALIX.Enums.DisplayValue("Internal Error - 182. Please report to Acresso Software Inc.")]
        LM_MTXNOPERM = -182,
        [EVRALIX.Enums.DisplayValue("More than one ethernet hostid not supported in composite hostid definition.")]
        LM_COMPOSITEID_EHTER_ERR = -183,
        [EVRALIX.Enums.DisplayValue("The number of characters in the license file paths exceeds the permissible limit.")]
        LM_LIC_FILE_CHAR_EXCEED = -184,
        /// <summary>
        /// Aliases -184, the same value as LM_LIC_FILE_CHAR_EXCEED, and marks the most negative
        /// library code. Library errors therefore span -1 down to -184, and any library code added
        /// below -184 would fall outside this bound unless this member is moved with it.
        /// </summary>
        [EVRALIX.Enums.DisplayValue("The last valid error number")]
        LM_LAST_ERRNO = -184,

        /// <summary>
        /// Positive members sit outside the library's negative range, so they cannot collide with
        /// its codes. NotCheckedOut is 1, not 0, so a success test must compare with LM_NOERROR
        /// rather than check for a non-negative value.
        /// </summary>
        [EVRALIX.Enums.DisplayValue("License not yet checked out.")]
        NotCheckedOut = 1,
        [EVRALIX.Enums.DisplayValue("Status Check Failed")]
        StatusCheckFailed = 2,
        /// <summary>
        /// These members have no explicit value and no DisplayValue, so C# numbers them upward from
        /// StatusCheckFailed: APICALL_FAILED 3, JOBHANDLE_NULL 4, POINTER_NULL 5,
        /// FLEXERR_NODE_LOCKED 6, FEATURE_CHECKEDOUT_NOW 7 and FLEX_ERROR_NOT_LICENSED 8. Inserting
        /// or reordering a member here shifts every later value.
        /// </summary>
        APICALL_FAILED,
        JOBHANDLE_NULL,
        POINTER_NULL,
        FLEXERR_NODE_LOCKED,
        FEATURE_CHECKEDOUT_NOW,
        FLEX_ERROR_NOT_LICENSED
    }

    /// <summary>
    /// The Guid is the interface ID the runtime requests from the native object when a COM object
    /// is cast to ILicense, so it must match the native interface exactly. With ComImport and no
    /// InterfaceType attribute the interface is dual: early-bound calls go through the vtable in
    /// declaration order, so the method order must match the native definition, while late-bound
    /// callers use the DispId numbers. FHidden and FAggregatable are type-library flags marking the
    /// interface as hidden from browsers and usable in aggregation.
    /// </summary>
    [Guid("3A71CB86-A6AE-4D4E-A28E-C481CCD6D6C2")]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FAggregatable)]
    interface ILicense
    {
        /// <summary>
        /// The returned BSTR is converted into a .NET string and freed by the interop marshaller.
        /// Because PreserveSig is not applied, a failing HRESULT from the native call surfaces as
        /// an exception rather than as a return value.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetLicenseString();

        /// <summary>
        /// The int result is the native method's trailing retval argument, not the HRESULT. Both
        /// strings are passed as BSTRs that the marshaller allocates for the call and frees
        /// afterward.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int SetLicenseOption([In, MarshalAs(UnmanagedType.BStr)] string name, [In, MarshalAs(UnmanagedType.BStr)] string value);

        /// <summary>
        /// Takes and returns nothing, so the only sign of failure is an exception raised from a
        /// failing HRESULT.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ResetLicense();

        /// <summary>
        /// Takes and returns a plain int, and the mapping is done by the native object. To treat
        /// the result as a FLEX_ERROR, a caller must cast it explicitly; in an unchecked context
        /// that cast keeps only the low 16 bits.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int ConvertErrorCode([In] int errorCode);

        /// <summary>
        /// The timeout is passed through as a 32-bit integer with no validation on this side. Its
        /// unit and range are defined by the native object.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTimeout(int timeout);

        /// <summary>
        /// Same shape as SetLicenseOption: two BSTR inputs and an int delivered through the retval
        /// slot, with a failing HRESULT raised as an exception.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int AddFeature([In, MarshalAs(UnmanagedType.BStr)] string feature, [In, MarshalAs(UnmanagedType.BStr)] string version);

        /// <summary>
        /// The native method has two outputs. result is written through the declared out parameter,
        /// and the int return comes through the hidden retval slot that follows it. count is passed
        /// by value.
        /// </summary>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int CheckOutFeature([In, MarshalAs(UnmanagedType.BStr)] string feature, [In, MarshalAs(UnmanagedType.BStr)] string version, [In] int count, out int result);

        /// <summary>
        /// Like GetLicenseString, the host ID comes back as a BSTR that the marshaller converts to
        /// a string and frees.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetHostId();

        /// <summary>
        /// The error is returned through an out FLEX_ERROR, which interop marshals as a pointer to
        /// a 16-bit integer because of the enum's short base type. A value the native side writes
        /// that matches no member still reaches the caller as an unnamed FLEX_ERROR.
        /// </summary>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int ValidateLicense([In, MarshalAs(UnmanagedType.BStr)] string feature, [In, MarshalAs(UnmanagedType.BStr)] string version, out FLEX_ERROR error);
    }

    /// <summary>
    /// Has no COM attributes, so it is a purely managed interface. With no access modifier it is
    /// internal, so only this assembly can implement or consume it. Implementers hold license state
    /// in settable properties, expose some capabilities as read-only flags, and report errors as
    /// FLEX_ERROR.
    /// </summary>
    interface IRTATLicenseManager
    {
        /// <summary>
        /// Status can be set as well as read, and GetStatusCode also yields a FLEX_ERROR. The
        /// interface does not tie the two together, so any link between them is up to the
        /// implementing class.
        /// </summary>
        FLEX_ERROR Status { get; set; }
        bool IsLicensed { get; set; }
        bool Allow400Features { get; set; }
        bool Allow500Features { get; set; }
        /// <summary>
        /// These availability flags have no setter, so their values are produced by the
        /// implementation and cannot be assigned through this interface.
        /// </summary>
        bool ATEasyCDNConverterAvailable { get; }
        bool DependencyMatrixAvailable { get; }
        bool DASHConverterAvailable { get; }
        bool RALNERELDiagnosticExportAvailable { get; }


        /// <summary>
        /// Returns the status through an out parameter rather than as a return value, so the caller
        /// must declare the variable before the call.
        /// </summary>
        void GetStatusCode(out FLEX_ERROR status);

        /// <summary>
        /// Returns nothing, so callers can see its effect only through the properties and
        /// GetStatusCode afterwards.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Takes another implementation of the same interface, so state can be moved from one
        /// manager to another. What is copied, and how a null source is handled, is decided by the
        /// implementing class.
        /// </summary>
        void CopySettingsFrom(IRTATLicenseManager source);
    }

    /// <summary>
    /// Public, unlike the other two interfaces, so every type it exposes, FLEX_ERROR and
    /// LicensedProduct, must also be public or the assembly will not compile.
    /// </summary>
    public interface IWBLicenseManager
    {
        /// <summary>
        /// IsLicensed, IsPreview and IsAPI all have setters, so any caller holding this interface
        /// can change them directly.
        /// </summary>
        bool IsLicensed { get; set; }
        bool IsPreview { get; set; }
        bool IsAPI { get; set; }
        bool Allow400Features { get; set; }
        bool Allow500Features { get; set; }
        /// <summary>
        /// IsNotPreviewOrAPI has no setter, and the interface does not relate it to IsPreview or
        /// IsAPI. Only the implementing class determines whether it follows them.
        /// </summary>
        bool IsNotPreviewOrAPI { get; }
        /// <summary>
        /// LicensedProduct is read-only, so its value is reported by the implementation.
        /// </summary>
        LicensedProduct LicensedProduct { get; }
        bool ATMLTestResultsAvailable { get; }
        bool PDELTestResultsAvailable { get; }
        bool DatabaseLicenseAvailable { get; }
        bool DynamicReasonerLicenseAvailable { get; }
        /// <summary>
        /// CallingProduct and CallingVersion are settable, so the caller supplies them, unlike the
        /// read-only LicensedProduct of the same type.
        /// </summary>
        LicensedProduct CallingProduct { get; set; }
        string CallingVersion { get; set; }
        bool StartedFromMain { get; set; }
        /// <summary>
        /// A string rather than an enum, so the set of valid levels is fixed only by the
        /// implementing class.
        /// </summary>
        string PDELLicenseLevel { get; }

        /// <summary>
        /// Same contract as the other manager's CopySettingsFrom: the source is another
        /// IWBLicenseManager, and the implementing class decides what is copied and how a null
        /// source is handled.
        /// </summary>
        void CopySettingsFrom(IWBLicenseManager source);

        /// <summary>
        /// ReloadLicense and ClearLicenseState are separate void members, so clearing state and
        /// loading it again are distinct steps that a caller invokes and orders itself.
        /// </summary>
        void ReloadLicense();

        void ClearLicenseState();

        /// <summary>
        /// Both error getters return a FLEX_ERROR through an out parameter, so the enum's ranges
        /// apply to each result: zero is success, negative is a library code, and positive is an
        /// additional status.
        /// </summary>
        void GetLastError(out FLEX_ERROR error);

        void GetGlobalFlexError(out FLEX_ERROR error);
    }
}
