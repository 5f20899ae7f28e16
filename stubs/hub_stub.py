#!/usr/bin/env python3
"""STAND-IN for the e-commerce hub's HTTP API (apiItemUrl, apiOrderUrl, apiCircleUrl), which these
machines lack.

A small HTTP server on 127.0.0.1 serving the paths that the service calls. All of its state is one
JSON file that a tester can fill before a run and read after it:

    orders          orders served by GET .../orders/{page}/{size}/{status}/ (by their "status")
    statusUpdates   every status report received; the order's "status" is changed too
    products        every posted product, stored under a new id, with images and quantities
    quantityUpdates every balance batch received; stored products change by ErpKod
    deletions       every deletion batch received; stored products get "deleted": true
    codes           posted group codes per endpoint (uretici-kodlari, grup-kodlari, grup-kod-1..5)
    platformPrices  posted platform prices, one per itemGuid, platform and api
Uploaded images are saved beside the state file, in images/.

    python3 stubs/hub_stub.py --port 18080 --state run/hub.json
"""
import argparse
import email.parser
import email.policy
import json
import os
import re
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

LOCK = threading.Lock()
STATE_FILE = "run/hub.json"
KEYS = {"orders": [], "statusUpdates": [], "products": [], "quantityUpdates": [], "deletions": [],
        "codes": {}, "platformPrices": []}


def load():
    state = {}
    if os.path.exists(STATE_FILE) and os.path.getsize(STATE_FILE) > 0:
        with open(STATE_FILE, encoding="utf-8") as f:
            state = json.load(f)
    for key, empty in KEYS.items():
        state.setdefault(key, type(empty)())
    return state


def save(state):
    tmp = STATE_FILE + ".tmp"
    with open(tmp, "w", encoding="utf-8") as f:
        json.dump(state, f, ensure_ascii=False, indent=1)
    os.replace(tmp, STATE_FILE)


def ok(**extra):
    return dict(result={"status": "success"}, **extra)


def list_orders(state, m, body):
    page, size, status = int(m["page"]), int(m["size"]), int(m["status"])
    matching = [o for o in state["orders"] if o.get("status") == status]
    chosen = matching[page * size:(page + 1) * size]
    return 200, ok(orders=chosen, pagingData={"page": page, "size": size, "totalCount": len(matching)})


def update_status(state, m, body):
    for update in json.loads(body):
        update.update(platformId=int(m["p"]), apiId=int(m["a"]))
        state["statusUpdates"].append(update)
        for order in state["orders"]:
            if order.get("id") == update["siparisId"] and order.get("platformID") == update["platformId"] \
                    and order.get("apiID") == update["apiId"]:
                order["status"] = update["siparisDurumu"]
    return 200, ok()


def save_product(state, m, body):
    product = json.loads(body)
    product["id"] = max([p["id"] for p in state["products"]] + [0]) + 1
    product.update(platformId=int(m["p"]), apiId=int(m["a"]), images=[], deleted=False)
    for n, item in enumerate(product.get("stockItem") or []):
        item.update(id=product["id"] * 100 + n, productId=product["id"])
    state["products"].append(product)
    return 200, product


def upload_image(state, m, body, content_type):
    message = email.parser.BytesParser(policy=email.policy.HTTP).parsebytes(
        b"Content-Type: " + content_type.encode() + b"\r\n\r\n" + body)
    fields, photo = {}, None
    for part in message.iter_parts():
        name = part.get_param("name", header="content-disposition")
        if part.get_filename() is not None:
            photo = (part.get_filename(), part.get_payload(decode=True))
        else:
            fields[name] = part.get_payload(decode=True).decode()
    product = next((p for p in state["products"] if str(p["id"]) == fields.get("productId")), None)
    if product is None or photo is None:
        return 400, {"result": {"status": "error", "message": "productId and photo are required"}}
    folder = os.path.join(os.path.dirname(os.path.abspath(STATE_FILE)), "images")
    os.makedirs(folder, exist_ok=True)
    path = os.path.join(folder, "%d-%s" % (product["id"], os.path.basename(photo[0].replace("\\", "/"))))
    with open(path, "wb") as f:
        f.write(photo[1])
    image = {"productId": product["id"], "guid": fields.get("guid"), "order": fields.get("order"),
             "fileName": photo[0], "path": path, "size": len(photo[1])}
    product["images"].append(image)
    return 200, ok(image=image)


def platform_price(state, m, body):
    price = json.loads(body)
    key = (price.get("itemGuid"), price.get("platformID"), price.get("apiID"))
    state["platformPrices"] = [p for p in state["platformPrices"]
                               if (p.get("itemGuid"), p.get("platformID"), p.get("apiID")) != key] + [price]
    return 200, ok(data=price)


def erp_change(state, m, body):
    batch = json.loads(body)
    deleting = m["what"] == "delete"
    state["deletions" if deleting else "quantityUpdates"].append(batch)
    for change in batch:
        for product in state["products"]:
            if product.get("productSellerCode") == change["ErpKod"]:
                if deleting:
                    product["deleted"] = True
                else:
                    for item in product.get("stockItem") or []:
                        item["quantity"] = change["quantity"]
    return 200, ok()


def save_code(state, m, body):
    code = json.loads(body)
    codes = state["codes"].setdefault(m["list"], [])
    codes[:] = [c for c in codes if c.get("RaporKodu") != code.get("RaporKodu")] + [code]
    return 200, code


FIRMA = r"^/api/firma/(?P<key>[^/]+)/"
ROUTES = [
    ("GET", FIRMA + r"orders/(?P<page>\d+)/(?P<size>\d+)/(?P<status>\d+)/?$", list_orders),
    ("POST", FIRMA + r"platform-id/(?P<p>\d+)/api-id/(?P<a>\d+)/order/status/update/?$", update_status),
    ("POST", FIRMA + r"platform-id/(?P<p>\d+)/api-id/(?P<a>\d+)/product/?$", save_product),
    ("POST", FIRMA + r"product/image/upload/?$", upload_image),
    ("POST", FIRMA + r"platform-bazli-bilgi/guncelle/?$", platform_price),
    ("POST", FIRMA + r"product/erp/(?P<what>quantity/update|delete)/?$", erp_change),
    ("POST", FIRMA + r"(?P<list>uretici-kodlari|grup-kodlari|grup-kod-[1-5])/?$", save_code),
]


class Handler(BaseHTTPRequestHandler):
    def handle_any(self, method):
        path = re.sub(r"/+", "/", self.path.split("?")[0])
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        for verb, pattern, action in ROUTES:
            m = re.match(pattern, path)
            if verb == method and m:
                with LOCK:
                    state = load()
                    try:
                        if action is upload_image:
                            code, answer = action(state, m, body, self.headers.get("Content-Type", ""))
                        else:
                            code, answer = action(state, m, body)
                    except (ValueError, KeyError, TypeError) as ex:
                        code, answer = 400, {"result": {"status": "error", "message": str(ex)}}
                    if code == 200:
                        save(state)
                return self.answer(code, answer)
        self.answer(404, {"result": {"status": "error", "message": "no such path: " + path}})

    def answer(self, code, data):
        raw = json.dumps(data, ensure_ascii=False).encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(raw)))
        self.end_headers()
        self.wfile.write(raw)

    def do_GET(self):
        self.handle_any("GET")

    def do_POST(self):
        self.handle_any("POST")


def main():
    global STATE_FILE
    ap = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    ap.add_argument("--port", type=int, default=18080)
    ap.add_argument("--state", default=STATE_FILE)
    args = ap.parse_args()
    STATE_FILE = args.state
    os.makedirs(os.path.dirname(os.path.abspath(STATE_FILE)), exist_ok=True)
    with LOCK:
        save(load())
    print("hub stand-in on 127.0.0.1:%d, state %s" % (args.port, STATE_FILE), flush=True)
    ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()


if __name__ == "__main__":
    main()
