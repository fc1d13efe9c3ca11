#!/usr/bin/env python3
# STAND-IN (host program): the local HMI runtime's side of the POSIX message-queue link with the
# service (IpcMessageHub / PosixMessageBus). The real HMI runtime is not part of this tree.
# Messages are 128 bytes: byte 0 = source module id (3 = runtime system manager), byte 1 = message
# id (RuntimeSystemManagerIPCMessageEnum), bytes 2..5 = Int32 parameter, little-endian.
#   hmi_runtime.py send <message-id> [param]   send one command to the service's queue
#   hmi_runtime.py listen [seconds]            print what the service sends to the runtime
import ctypes, os, struct, sys, time

SERVICE_QUEUE = b"/com.zallanex-electric.elbevia.ubiquity.runtime"       # PipeConstants.PIPE_MQ_1
RUNTIME_QUEUE = b"/com.zallanex-electric.elbevia.ubiquity.runtimecore"   # IpcMessageHub.SendRuntimeMessage
MSG_SIZE, MAX_MSG, MODULE_RUNTIME = 128, 10, 3
# RuntimeSystemManagerIPCMessageEnum, in order from 1; a message may be given by name or number.
NAMES = ["RHC_DIGITAL_CONNECT", "RHC_SMS_CONNECT", "RHC_USER_CONNECT", "RHC_GET_RUNTIME_VERSION",
         "RHC_GET_RUNTIME_VERSION_MAJOR", "RHC_GET_RUNTIME_VERSION_MINOR", "RHC_GET_RUNTIME_VERSION_REVISION",
         "RHC_GET_RUNTIME_VERSION_BUILD", "RHC_UPDATE_RUNTIME_OPTIONS", "RHC_INTERNET_SHARING_CONFIGURATION_UPDATED",
         "RHC_VPN_CONFIGURATION_UPDATED", "RHC_VPN_STATIC_IP_POOL_CONFIGURATION_UPDATED",
         "RHC_RENEW_ANONYMOUS_DEVICE_PASSWORD", "RHC_RESET_DEVICE_IDENTITY", "RHC_LOG_FILE_EXPORT_REPLY",
         "RHC_SERVER_CONNECTION", "RHC_REQUEST_REBOOT"]
O_RDONLY, O_WRONLY, O_CREAT, O_NONBLOCK = 0, 1, 0o100, 0o4000

class MqAttr(ctypes.Structure):
    _fields_ = [("flags", ctypes.c_long), ("maxmsg", ctypes.c_long), ("msgsize", ctypes.c_long), ("curmsgs", ctypes.c_long)]

rt = ctypes.CDLL("librt.so.1", use_errno=True)
rt.mq_open.restype = ctypes.c_int
rt.mq_open.argtypes = [ctypes.c_char_p, ctypes.c_int, ctypes.c_int, ctypes.POINTER(MqAttr)]
rt.mq_receive.argtypes = [ctypes.c_int, ctypes.c_char_p, ctypes.c_size_t, ctypes.POINTER(ctypes.c_uint)]
rt.mq_receive.restype = ctypes.c_ssize_t
rt.mq_timedreceive.argtypes = [ctypes.c_int, ctypes.c_char_p, ctypes.c_size_t, ctypes.POINTER(ctypes.c_uint), ctypes.c_void_p]
rt.mq_timedreceive.restype = ctypes.c_ssize_t
rt.mq_send.argtypes = [ctypes.c_int, ctypes.c_char_p, ctypes.c_size_t, ctypes.c_uint]

def open_queue(name, flags):
    attr = MqAttr(0, MAX_MSG, MSG_SIZE, 0)
    fd = rt.mq_open(name, flags | O_CREAT, 0o666, ctypes.byref(attr))
    if fd < 0:
        sys.exit("mq_open %s: %s" % (name.decode(), os.strerror(ctypes.get_errno())))
    return fd

def name(message_id):
    return NAMES[message_id - 1] if 0 < message_id <= len(NAMES) else str(message_id)

def message_number(text):
    return NAMES.index(text) + 1 if text in NAMES else int(text)

def send(message_id, param):
    fd = open_queue(SERVICE_QUEUE, O_WRONLY | O_NONBLOCK)
    msg = bytes([MODULE_RUNTIME, message_id & 0xFF]) + struct.pack("<i", param)
    if rt.mq_send(fd, msg.ljust(MSG_SIZE, b"\0"), MSG_SIZE, 1) != 0:
        sys.exit("mq_send: " + os.strerror(ctypes.get_errno()))
    print("sent module=%d message=%s param=%d" % (MODULE_RUNTIME, name(message_id), param))

def listen(seconds):
    fd = open_queue(RUNTIME_QUEUE, O_RDONLY)
    buf = ctypes.create_string_buffer(MSG_SIZE)
    prio = ctypes.c_uint()
    end = time.time() + seconds
    while time.time() < end:
        deadline = time.clock_gettime(time.CLOCK_REALTIME) + 0.5
        ts = struct.pack("ql", int(deadline), int((deadline % 1) * 1e9))
        n = rt.mq_timedreceive(fd, buf, MSG_SIZE, ctypes.byref(prio), ctypes.c_char_p(ts))
        if n >= 6:
            raw = buf.raw
            print("received module=%d message=%s param=%d" % (raw[0], name(raw[1]), struct.unpack("<i", raw[2:6])[0]), flush=True)

if __name__ == "__main__":
    if len(sys.argv) >= 3 and sys.argv[1] == "send":
        send(message_number(sys.argv[2]), int(sys.argv[3]) if len(sys.argv) > 3 else 0)
    elif len(sys.argv) >= 2 and sys.argv[1] == "listen":
        listen(float(sys.argv[2]) if len(sys.argv) > 2 else 30)
    else:
        sys.exit(__doc__ or "usage: hmi_runtime.py send <message-id> [param] | listen [seconds]")
