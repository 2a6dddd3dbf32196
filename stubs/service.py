"""Stand-in for the web service at service.example that the library calls.

It serves the account PHP scripts (register, login, user look-ups) and stores posted
files, keeping users and files in memory. It is also the HTTP proxy that http_proxy
names, so the library's own URLs reach it unchanged.

Usage: python3 stubs/service.py PORT
"""
import sys
from email.parser import BytesParser
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

users = []  # [id, username, password, acceslevel]
files = {}


def find_user(key, value):
    return next((user for user in users if user[key] == value), None)


def register(form):
    username, password = form.get("username", ""), form.get("password", "")
    if find_user(1, username) is not None:
        return "username is taken"
    if username == "" or password == "":
        return "error"
    users.append([len(users) + 1, username, password, 0])
    return "User Created"


def login(form):
    user = find_user(1, form.get("username"))
    if user is not None and user[2] == form.get("password"):
        return "Login-Success"
    return "Username or Password is Incorrect"


def user_field(index):
    def answer(form):
        user = find_user(1, form.get("username"))
        return "error" if user is None else str(user[index])
    return answer


def user_by_id(form):
    user = find_user(0, int(form["id"])) if form.get("id", "").isdigit() else None
    return "error" if user is None else "%d,%s,%d" % (user[0], user[1], user[3])


scripts = {
    "/login/register.php": register,
    "/login/login.php": login,
    "/user/getidofuser.php": user_field(0),
    "/user/getaccesofuser.php": user_field(3),
    "/user/getuserbyid.php": user_by_id,
}


def posted_file(content_type, body):
    if content_type.startswith("multipart/"):
        message = BytesParser().parsebytes(b"Content-Type: " + content_type.encode() + b"\r\n\r\n" + body)
        for part in message.get_payload():
            if part.get_filename() is not None:
                return part.get_payload(decode=True)
    return body


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def answer(self, status, data):
        self.send_response(status)
        self.send_header("Content-Type", "application/octet-stream")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        path = urlsplit(self.path).path
        if path in files:
            self.answer(200, files[path])
        else:
            self.answer(404, b"not found")

    def do_POST(self):
        path = urlsplit(self.path).path
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        script = next((scripts[name] for name in scripts if path.endswith(name)), None)
        if script is not None:
            form = {key: values[0] for key, values in parse_qs(body.decode(), keep_blank_values=True).items()}
            self.answer(200, script(form).encode())
        else:
            files[path] = posted_file(self.headers.get("Content-Type", ""), body)
            self.answer(200, files[path])


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
